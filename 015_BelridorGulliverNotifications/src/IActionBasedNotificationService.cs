/*
 * Contract for trigger-based notifications: triggers are added to or removed from a message id,
 * and all of them can be refreshed or cleared at once.
 */
namespace Belridor.Gulliver.Notifications;

public interface IActionBasedNotificationService
{
    /*
     * The RefreshAllTriggers() and Clear() API have been made void to account for firing the event on the
     * UI thread as soon as the trigger occurs. Since an action that affects a notification can occur on a 
     * background thread, the event can't be fired from the background thread and has to be fired on the UI thread.
     */
    void RefreshAllTriggers();

    void AddTriggers(string messageId, string[] triggers);

    void RemoveTriggers(string messageId, string[] triggers);

    void Clear();
}

/// <summary>
/// Supplies the service instance to callers that resolve it.
/// </summary>
public interface IActionBasedNotificationServiceResolver
{
    IActionBasedNotificationService ResolveNotificationUIService();
}
