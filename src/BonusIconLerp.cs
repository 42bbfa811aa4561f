using UnityEngine;
using System.Collections;

/// <summary>
/// Flies a bonus icon from startPos to the boost button over a second, then removes it.
/// </summary>
public class BonusIconLerp : MonoBehaviour
{
    public Vector3 startPos;

    public void StartLerp(Vector3 endPos)
    {
        StartCoroutine(LerpToEnd(endPos));
    }

    IEnumerator LerpToEnd(Vector3 endPos)
    {
        var wait = new WaitForEndOfFrame();
        float startTime = Time.time;
        float duration = 1f;
        while (Time.time - startTime < duration)
        {
            transform.position = Vector3.Lerp(startPos, endPos, (Time.time - startTime) / duration);
            yield return wait;
        }
        transform.position = endPos;
        Destroy(gameObject);
    }
}
