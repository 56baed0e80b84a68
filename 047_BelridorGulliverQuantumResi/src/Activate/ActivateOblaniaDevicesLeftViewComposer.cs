/*
 * Builds the left panel from its view model and three child composers that share one named region,
 * then changes which child is shown as activation-task events arrive. Each child gets a ViewName
 * that must equal the string passed to ActivateViewInRegion in the handler, or the switch finds no
 * view. The handler only runs for ActivationEvents in the Oblania activation context whose data is a
 * BLEActivateTask, so the cast inside it cannot fail.
 */
using System.Windows;

using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate;

public class ActivateOblaniaDevicesLeftViewComposer : CompositeViewComposer<ActivateOblaniaDevicesLeftView>
{
    /// <summary>
    /// Region name shared by the registrations in the constructor and the view switching below.
    /// </summary>
    public const string ActivateTaskRegion = "BLEActivationTaskRegion";
    
    public ActivateOblaniaDevicesLeftViewComposer(
        ActivateOblaniaDevicesLeftViewModel activateDevicesLeftViewModel,
        SyncDataWithAppViewComposer syncDataWithAppViewComposer,
        ViewComposer<FinalizeDevicesViewModel, FinalizeDevicesView> finalizeDevicesViewComposer,
        ViewComposer<SyncWithProcessorViewModel, SyncWithProcessorView> syncWithProcessorViewComposer) : base(activateDevicesLeftViewModel)
    {
        // All three children go into the same region, so activating one by name replaces the one
        // shown.
        AddViewComposerToRegion(ActivateTaskRegion,syncDataWithAppViewComposer);
        ((ViewComposer)syncDataWithAppViewComposer).ViewName = "SyncDataWithAppView";
        
        AddViewComposerToRegion(ActivateTaskRegion,finalizeDevicesViewComposer);
        finalizeDevicesViewComposer.ViewName = "FinalizeDevicesView";
        
        AddViewComposerToRegion(ActivateTaskRegion,syncWithProcessorViewComposer);
        syncWithProcessorViewComposer.ViewName = "SyncWithProcessorView";
    }

    protected override void ConfigureEventSubscriptions()
    {
        EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this,
            OnOblaniaActivationTaskChanged,
            QuantumResiUICommunicationType.ActivationEvents, args =>
                ReferenceEquals(args.UIContext, QuantumResiUIContext.ActivateOblaniaDevices) && args.Data is BLEActivateTask, false);
    }

    private void OnOblaniaActivationTaskChanged(UICommunicationEventArgs obj)
    {
        var task = (BLEActivateTask) obj.Data;
        
        // A task value outside these four cases leaves the region's current view as it is.
        switch (task)
        {
            case BLEActivateTask.AppDownload:
                ActivateViewInRegion(ActivateTaskRegion, "DownloadActivationAppView");
                break;
            
            case BLEActivateTask.ClaimDataSync:
                ActivateViewInRegion(ActivateTaskRegion, "SyncDataWithAppView");
                break;
            
            case BLEActivateTask.DeviceActivation:
                ActivateViewInRegion(ActivateTaskRegion, "FinalizeDevicesView");
                break;
            
            case BLEActivateTask.SyncWithProcessor:
                ActivateViewInRegion(ActivateTaskRegion, "SyncWithProcessorView");
                break;
        }
    }
}
