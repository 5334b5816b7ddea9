/// <summary>
/// InboxData.status: marking a mail read sets it to 1.
/// </summary>
public enum MailStatus
{
    READ = 1
}
