/// <summary>
/// The member names are the keys under which local notifications are scheduled and cancelled.
/// </summary>
public enum NotificationType
{
  DailyReminder,
  ComeBackReminder
}
