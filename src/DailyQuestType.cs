/// <summary>
/// Category of a daily quest: retention, monetization or viral.
/// </summary>
public enum DailyQuestType 
{
    retention,
    monetization,
    viral
}
