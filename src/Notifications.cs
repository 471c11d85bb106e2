/*
 * Serializable set of texts for share messages and timed reminders. Each share getter picks one
 * random line and appends the global link text after a blank line. Each reminder method passes its
 * own message and a delay in minutes to the global notification scheduler through one private
 * helper.
 */
using UnityEngine;
[System.Serializable]
public struct Notifications
{
     
#region Share
    public string[] shareWinText;
    public string[] shareLoseText;

    /// <summary>
    /// Needs at least one entry: Random.Range with int bounds excludes the top, so with 3 entries
    /// the index is 0, 1 or 2.
    /// </summary>
    public string GetShareWinText()
    {
        return shareWinText[Random.Range(0, shareWinText.Length)] + "\n\n" + GlobalController.instance.gameSettings.facebookLinkText;
    }

    public string GetShareLoseText()
    {
        return shareLoseText[Random.Range(0, shareLoseText.Length)] + "\n\n" + GlobalController.instance.gameSettings.facebookLinkText;
    }
#endregion

    public string title;

    public string rouletteReady;
    public string chestReady;
    public string dailyQuestReady;

    public void ChestNotification(int delayMinutes)
    {
        SendNotification(chestReady, delayMinutes);
    }

    public void QuestNotification(int delayMinutes)
    {
        SendNotification(dailyQuestReady, delayMinutes);
    }

    public void RouletteReady(int delayMinutes)
    {
        SendNotification(rouletteReady, delayMinutes);
    }

    void SendNotification(string message, int minutes)
    {
        GlobalController.instance.notifications.AddNotification(minutes, message);
    }
}
