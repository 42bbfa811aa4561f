/*
 * Holds a singleton store panel that offers three carrot packs. Awake registers the instance and
 * writes each pack's amount as a carrots label and its price after a dollar sign, into whichever
 * labels are assigned. OpenPanel and ClosePanel only show or hide the panel.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.SceneManagement;

using UnityEngine.Purchasing;

public class RACING_StoreController : MonoBehaviour
{
    private static RACING_StoreController _instance;

    public GameObject storePanel;
    public Text item1AmountText;
    public Text item2AmountText;
    public Text item3AmountText;

    public Text item1CostText;
    public Text item2CostText;
    public Text item3CostText;

    public int item1Amount = 20;
    public int item2Amount = 60;
    public int item3Amount = 150;
 
    public float item1Cost = 1.99f;
    public float item2Cost = 4.99f;
    public float item3Cost = 9.99f;
 
    public static RACING_StoreController instance { get { return _instance; } set { _instance = value; } }

    public void Awake()
    {
        // Set in Awake, which Unity runs before any Start, so other scripts can reach the store
        // through instance from their Start methods.
        instance = this;

        if (item1AmountText != null)
        {
            item1AmountText.text = item1Amount.ToString() + " Carrots!";
        }
        if (item2AmountText != null)
        {
            item2AmountText.text = item2Amount.ToString() + " Carrots!";
        }
        if (item3AmountText != null)
        {
            item3AmountText.text = item3Amount.ToString() + " Carrots!";
        }
        if (item1CostText != null)
        {
            // Default float formatting follows the current culture and drops trailing zeros, so a
            // cost of 5 shows as $5.
            item1CostText.text = "$" + item1Cost.ToString();
        }
        if (item2CostText != null)
        {
            item2CostText.text = "$" + item2Cost.ToString();
        }
        if (item3CostText != null)
        {
            item3CostText.text = "$" + item3Cost.ToString();
        }
    }

    public void OpenPanel()
    {
        storePanel.SetActive(true);
    }

    public void ClosePanel()
    {
        storePanel.SetActive(false);
    }
}
