// Stand-in for the Ultimate Mobile plugin's UM_NotificationController (global namespace). Not the vendor's
// code: a plain stand-in written from the scripts' calls. No notification is shown: it only logs.
public class UM_NotificationController : SA.Common.Pattern.Singleton<UM_NotificationController>
{
    private int m_lastId;

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        m_lastId++;
        UnityEngine.Debug.Log("UM_NotificationController: ScheduleLocalNotification " + m_lastId + " in " + seconds + " s: " + title + " / " + message);
        return m_lastId;
    }

    public void CancelLocalNotification(int id)
    {
        UnityEngine.Debug.Log("UM_NotificationController: CancelLocalNotification " + id);
    }
}
