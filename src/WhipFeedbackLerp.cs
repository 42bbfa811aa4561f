using UnityEngine;

/// <summary>
/// Only the type of the racers' whip feedback field; nothing calls a member.
/// </summary>
public class WhipFeedbackLerp : MonoBehaviour
{
}
