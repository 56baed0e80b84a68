/*
 * Drives the processor diagnostics page: it keeps one CcaccxProcessorDiagnosticData row per
 * processor of the object chosen in the left diagnostics tree. It rebuilds those rows when the
 * selection or the tab changes and wires the refresh, drill-down and export commands. The row
 * collection is a lazy cache: setting it to null means the next read rebuilds it from
 * selectedObject. Refresh passes each row's CCX link node to the base RefreshStatus and recounts
 * that row in the callback.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;

[BelridorLogging]
public class DiagnosticsProcessorViewModel : DiagnosticsLeapViewModelBase
{
    private ObservableCollection<CcaccxProcessorDiagnosticData>? processorDataCollection;
    private DomainObjectModelViewBase? selectedObject;

    public ObservableCollection<CcaccxProcessorDiagnosticData> ProcessorDataCollection
    {
        get
        {
            // CreateProcessorDataCollection assigns the field on every branch, including an empty
            // collection when nothing is selected, so the null-forgiving return below never yields
            // null.
            if (processorDataCollection == null)
            {
                CreateProcessorDataCollection();
            }
            return processorDataCollection!;
        }
        private set
        {
            if (value != processorDataCollection)
            {
                processorDataCollection = value;
                OnPropertyChanged(nameof(ProcessorDataCollection));
            }
        }
    }

    public DomainObjectModelViewBase? SelectedObject
    {
        get { return selectedObject; }
        set
        {
            if (selectedObject != value)
            {
                selectedObject = value;
                // Drops the rows of the old selection. A non-null selection is rebuilt at once,
                // while a null one becomes an empty collection on the next read.
                processorDataCollection = null;
                RaisePropertyChangedEvent(nameof(SelectedObject));
                if (selectedObject != null)
                {
                    CreateProcessorDataCollection();
                }
                RaisePropertyChangedEvent(nameof(ProcessorDataCollection));
            }
        }
    }

    public ICommand SelectItemCommand { get; private set; }
    public ICommand ExportDevicesCommand { get; private set; }
    public bool HideProcessorDetails => !FeatureFlagType.ShowProcessorDetails.IsFeatureFlagEnabled();


    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        // RefreshAllCommand is declared in the base class; it is assigned here so the view's
        // RefreshAllButton runs the per-processor refresh below.
        RefreshAllCommand = new DelegateCommand<object>(RefreshStatusForProcessors);
        SelectItemCommand = new DelegateCommand<object>(OnSelectProcessorItem);
        ExportDevicesCommand = new DelegateCommand<object>(ExportProcessorsToFile);
    }

    protected override void OnObjectSelected(UIEventArgs args)
    {
        base.OnObjectSelected(args);
        // Only selections made in the left devices tree change the rows, and running operations
        // are aborted before switching. Data that is not a DomainObjectModelViewBase leaves
        // SelectedObject null.
        if (args.UIContext == QuantumResiUIContext.DiagnosticsLeapDevicesLeftView)
        {
            AbortCurrentlyRunningOperations();
            SelectedObject = args.Data as DomainObjectModelViewBase;
        }
    }

    protected override void OnDiagnosticsTabSelected(UIEventArgs args)
    {
        isDiagnosticsTabSelected = true;
        // Setting null raises the collection change, and the next read rebuilds the rows from the
        // current selection with fresh counts.
        ProcessorDataCollection = null;
    }

    private void OnSelectProcessorItem(object obj)
    {
        if (obj is ProcessorModelView processorModelView)
        {
            // Drill-down: publishes the processor's first LEAP-capable link node under the
            // DiagnosticsProcessorView context; nothing happens for non-processors or processors
            // without such a link.
            LinkNodeModelView? linkNodeModelView = processorModelView.LinkNodeModelViewCollection
            .FirstOrDefault(x => x.IsLinkNodeSupportsLEAP());

            if (linkNodeModelView is not null)
            {
                UIEventArgs uIEventArg = new(QuantumResiUIContext.DiagnosticsProcessorView, linkNodeModelView);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uIEventArg);
            }
        }
    }

    private void CreateProcessorDataCollection()
    {
        switch (selectedObject)
        {
            case AreaModelView areaModelView:
                // For an area, only processors with a LEAP-capable link are listed: an area with
                // three processors, two of them LEAP-capable, yields two rows. Enclosure and
                // single-processor selections are not filtered, and each row computes its counts
                // in its constructor.
                processorDataCollection = new(areaModelView.AllProcessors
                    .Where(proc => proc.LinkNodeModelViewCollection.Any(linkModelView => linkModelView.IsLinkNodeSupportsLEAP()))
                    .Select(proc => new CcaccxProcessorDiagnosticData(proc)));
                break;

            case EnclosureModelView encl:
                processorDataCollection = new(encl.ProcessorModelViewCollection.Select(proc => new CcaccxProcessorDiagnosticData(proc)));
                break;

            case ProcessorModelView procModelView:
                processorDataCollection = new(new[] { procModelView }.Select(proc => new CcaccxProcessorDiagnosticData(proc)));
                break;

            default:
                processorDataCollection = new();
                break;

        }
    }
    private void RefreshStatusForProcessors(object obj)
    {
        // The getter runs on every iteration and never returns null; rows without a CCX link node
        // are skipped.
        for (int i = 0; i < ProcessorDataCollection?.Count; i++)
        {
            CcaccxProcessorDiagnosticData processorData = ProcessorDataCollection[i];
            LinkNodeModelView? procLinkNodeModelView = processorData.CcxLinkNodeModelView;

            if (procLinkNodeModelView is not null)
            {
                Log.LogInformation("RefreshStatusForProcessors : {ProcessorId} {ProcessorName}",
                    processorData.Processor.Id, processorData.Processor.Name);
                RefreshStatus(procLinkNodeModelView, procLinkNodeModelView.ControllingProcessor, null,
                    (activatedDevices) =>
                    {
                        // processorData is declared inside the loop, so each callback updates its
                        // own row, recounting from the link node's current identify data.
                        processorData.UpdateCCXDeviceCount(LeapDeviceIdentifyData.CreateLeapIdentifyDeviceDataCollection(procLinkNodeModelView));
                        RaisePropertyChangedEvent(nameof(ProcessorDataCollection));
                    });
            }
        }
    }

    private void ExportProcessorsToFile(object param)
    {
        // Exports the currently cached rows together with the base class's SelectedStatusFilters.
        ProcessorDiagnosticDataExporter processorDiagnosticData = new(ProcessorDataCollection, SelectedStatusFilters);

        ExportToFile(processorDiagnosticData);
    }

    private static ILogger<DiagnosticsProcessorViewModel> Log => BelridorLogging<DiagnosticsProcessorViewModel>.Log;
}
