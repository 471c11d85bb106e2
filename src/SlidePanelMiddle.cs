/*
 * Public hooks that broadcast the slideMiddle or slideStart messages, or deactivate the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlidePanelMiddle : MonoBehaviour
{

    public void Middle()
    {
        Messenger.Broadcast("slideMiddle");
    }

    public void End()
    {
        gameObject.SetActive(false);
    }
    public void EndMessage()
    {
    }

    /// <summary>
    /// Only broadcasts slideStart.
    /// </summary>
    public void ResetTimeScale()
    {
        Messenger.Broadcast("slideStart");
    }
}
