/*
 * Drives the notification center: it lists the notifications held by NotificationManager, and
 * sends clear, popup and action requests back to it by message id. The list is rebuilt from the
 * manager on every read, so the view refreshes through raised property changes rather than edits
 * to a kept collection. Each NotificationEvent from the manager re-raises the list, the Any flag
 * and the clear-all guard.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Main;
public class NotificationCenterViewModel : ViewModelBase
{
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        ClearNotificationCommand = new DelegateCommand<object>(OnClearNotification);
        ClearAllCommand = new DelegateCommand<object>(OnClearAll, CanExecuteClearAll);
        OpenNotificationPopupCommand = new DelegateCommand<object>(OnOpenNotificationPopup);
        ExecuteNotificationActionCommand = new DelegateCommand<object>(ExecuteNotificationAction);
    }
    
    public ICommand ClearNotificationCommand { get; set; }
    
    public ICommand ClearAllCommand { get; set; }
    
    public ICommand OpenNotificationPopupCommand { get; set; }
    
    public ICommand ExecuteNotificationActionCommand { get; set; }

    private void OnClearNotification(object parameter)
    {
        // Command parameters are message ids; any parameter that is not a string is ignored.
        string id = parameter as string;
        if (id != null)
        {
            NotificationManager.Instance.UpdateNotificationStatus(id, NotificationStatusType.Cleared);
            // Raises only the list here; Any and the clear-all guard are refreshed only in
            // NotificationCenterChanged.
            RaisePropertyChangedEvent(nameof(Notifications));
        }
    }

    private void OnClearAll(object parameter)
    {
        // Iterates a freshly built copy, so status updates during the loop do not change the
        // collection being enumerated. Items whose CanClear is false are left as they are.
        foreach (NotificationUIData n in Notifications.Where(n => n.CanClear))
        {
            NotificationManager.Instance.UpdateNotificationStatus(n.MessageId, NotificationStatusType.Cleared);
        }
        RaisePropertyChangedEvent(nameof(Notifications));
    }

    private bool CanExecuteClearAll(object a)
    {
        return Notifications.Any(n => n.CanClear);
    }

    private void OnOpenNotificationPopup(object parameter)
    {
        string id = parameter as string;
        if (id != null)
        {
            NotificationManager.Instance.ShowNotificationAsPopup(id);
        }
    }

    private void ExecuteNotificationAction(object parameter)
    {
        string messageId = parameter as string;
        
        if (messageId != null)
        {
            // First needs the id to be in the current list. The notification's action is then
            // called with that notification.
            NotificationUIData notification = Notifications.First(notification => notification.MessageId == messageId);
            notification.ActionToPerform.Action(notification);
        }
    }

    #region Event Subscriptions

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        // Removing before adding keeps a single handler on the shared manager if subscriptions are
        // configured again.
        NotificationManager.Instance.NotificationEvent -= NotificationCenterChanged;
        NotificationManager.Instance.NotificationEvent += NotificationCenterChanged;
    }

    private void NotificationCenterChanged(object sender, IEnumerable<string> e)
    {
        RaisePropertyChangedEvent(nameof(Notifications));
        RaisePropertyChangedEvent(nameof(Any));
        RaiseCanExecuteChanged(ClearAllCommand);
    }
     
    #endregion

    /// <summary>
    /// Sorted highest first by priority plus 10 for unread items. For example, an unread priority 2
    /// scores 12 and sorts above a read priority 5, while ties keep the manager's order.
    /// </summary>
    public ObservableCollection<NotificationUIData> Notifications =>
        new(NotificationManager.Instance.NotificationCenterList.OrderByDescending(notification =>
            notification.Priority + (notification.Status == NotificationStatusType.Unseen ? 10 : 0)));

    /// <summary>
    /// Builds and sorts the whole list on each read just to test for emptiness.
    /// </summary>
    public bool Any => Notifications.Any();
} // NotificationCenterViewModel
