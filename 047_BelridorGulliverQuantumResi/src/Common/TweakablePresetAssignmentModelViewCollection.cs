/*
 * Rewrites collection-change notifications for preset assignment model views before listeners see
 * them. OnCollectionChanged sends every event through
 * UpdateAndGetNotifyCollectionChangedEventArgs, which reads the shared app-sync flag and returns
 * either the original arguments or a Reset replacement.
 */
using System.Collections.Specialized;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common;

public class TweakablePresetAssignmentModelViewCollection : ObservableModelViewCollection<PresetAssignmentModelView>
{
    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        e = UpdateAndGetNotifyCollectionChangedEventArgs(e);

        base.OnCollectionChanged(e);
    }

    public NotifyCollectionChangedEventArgs UpdateAndGetNotifyCollectionChangedEventArgs(NotifyCollectionChangedEventArgs e)
    {
        // While an app sync is in progress, a Remove notification is turned into a Reset notification.
        if (ProjectSyncHelper.Instance.IsAppSyncInProgress && e.Action == NotifyCollectionChangedAction.Remove)
        {
            // A Reset carries no items or indexes, so listeners must re-read the whole collection
            // instead of removing single items.
            e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
        }

        return e;
    }
}
