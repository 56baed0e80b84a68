/*
 * An ObservableCollection whose change notices can be switched off, and which delivers each notice
 * on the thread of the subscriber that needs it. OnCollectionChanged walks the subscribers one at
 * a time. A handler whose target is a DispatcherObject owned by another thread is queued on that
 * object's dispatcher. Every other handler runs at once on the calling thread. While notices are
 * suspended, changes raise nothing and are not replayed when notices resume.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace Belridor.Gulliver.ModelViews;

public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
{
    private bool suspendCollectionChangeNotification;

    /// <summary>
    /// The event is overridden so that OnCollectionChanged can walk its invocation list itself
    /// instead of raising it as one call.
    /// </summary>
    public override event NotifyCollectionChangedEventHandler CollectionChanged;

    public bool IsNotifyCollectionChangedSuspended
    {
        get
        {
            return suspendCollectionChangeNotification;
        }
    }

    public void ResumeCollectionChangeNotification()
    {
        suspendCollectionChangeNotification = false;
    }

    public void SuspendCollectionChangeNotification()
    {
        suspendCollectionChangeNotification = true;
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // Handlers queued on a dispatcher run only after this scope has closed, so the reentrancy
        // block does not cover them.
        using (BlockReentrancy())
        {
            if (!suspendCollectionChangeNotification)
            {
                // Raise CollectionChanged event on UI thread
                if (CollectionChanged != null)
                {
                    foreach (NotifyCollectionChangedEventHandler item in CollectionChanged.GetInvocationList())
                    {
                        bool dispatcherExecuted = false;

                        // Check raising item is a DispatcherObject
                        if (item.Target is DispatcherObject)
                        {
                            DispatcherObject disp = item.Target as DispatcherObject;

                            // if the current thread is not part of the dispatcher thread, dispatch the call using the dispatcher(non-blocking async call)
                            if (disp != null && !disp.CheckAccess())
                            {
                                // BeginInvoke does not wait, so a queued handler may run after
                                // later changes have already been made. DataBind priority
                                // schedules it alongside binding work.
                                disp.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, item, this, new object[] { e });
                                dispatcherExecuted = true;
                            }
                        }

                        // invoke directly when the call was not dispatched
                        if (!dispatcherExecuted)
                        {
                            item(this, e); // normal invoke
                        }
                    }
                }
            }
        }
    }
}
