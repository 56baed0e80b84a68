/*
 * Composes the report center by adding or removing one child view composer per report as report
 * visibility changes. It listens for report-selection-changed events. For a ReportOption from the
 * report-center context, it matches the ReportType against a fixed list and calls AddRemoveViews
 * with the composer type for that report and the region name the report type carries. A visible
 * report creates its composer in that region, while a hidden one destroys every view in the
 * region. Other contexts, other payloads and report types not in the list are ignored.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Reports main view composer is to compose content of sub report view(ProjectInformation Report, Bill of Material Report, Engraving Report, Integration Report, Load Schedule Report, Device Schedule Report, One Line Drawing Report).
/// Based on Right panel menu select(collapse/expand), content of respective Report gets composed.
/// </summary>
public class ReportCenterViewComposer : CompositeViewComposer<ReportCenterView>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ReportCenterViewComposer"/> class.
    /// </summary>
    /// <param name="reportCenterViewModel">The ReportCenterViewModel.</param>
    public ReportCenterViewComposer(ReportCenterViewModel reportCenterViewModel) :base(reportCenterViewModel)
    { }

   /// <summary>
   /// The base ConfigureEventSubscriptions is not called, so this is the composer's only
   /// subscription.
   /// </summary>
   protected override void ConfigureEventSubscriptions()
	{
		// Every ReportSelectionChangedEvent reaches AddViewToRegion, which does its own filtering.
		EventMessenger.SubscribeToEvent<ReportSelectionChangedEvent, UIEventArgs>(this, AddViewToRegion);
    }

	/// <summary>
	/// Adds the view to specified region.
	/// </summary>
	/// <param name="args">The event arguments.</param>
	private void AddViewToRegion(UIEventArgs args)
	{
        // A null or non-ReportOption payload, or an event from another context, is dropped. For
        // example, Engraving with IsReportVisible true creates an EngravingReportViewComposer in
        // ReportType.Engraving.Region.
        if (args.Data != null && args.UIContext == QuantumResiUIContext.ReportCenter && args.Data is ReportOption)
        {
            // The cast cannot fail here because the condition above already tested the payload
            // type.
            ReportOption option = (ReportOption)args.Data;
            // Each branch pairs a report type with its composer. A report type with no branch here
            // gets no view when it is selected.
            if (option.ReportType == ReportType.BillOfMaterial)
            {
                AddRemoveViews<BOMViewComposer>(option.IsReportVisible, ReportType.BillOfMaterial.Region);
            }
            else if (option.ReportType == ReportType.ProjectInformation)
            {
                // Project information uses ProjectInformationReportViewComposer, which also puts
                // its parameters view composer in ReportParameterRegion.
                AddRemoveViews<ProjectInformationReportViewComposer>(option.IsReportVisible, ReportType.ProjectInformation.Region);
            }
            else if (option.ReportType == ReportType.Engraving)
            {
                AddRemoveViews<EngravingReportViewComposer>(option.IsReportVisible, ReportType.Engraving.Region);
            }
            else if (option.ReportType == ReportType.Integration)
            {
                AddRemoveViews<IntegrationReportViewComposer>(option.IsReportVisible, ReportType.Integration.Region);
            }
            else if (option.ReportType == ReportType.LoadSchedule)
            {
                AddRemoveViews<LoadSchedulerViewComposer>(option.IsReportVisible, ReportType.LoadSchedule.Region);
            }
            else if (option.ReportType == ReportType.DevicesReport)
            {
                AddRemoveViews<DevicesReportViewComposer>(option.IsReportVisible, ReportType.DevicesReport.Region);
            }
            else if (option.ReportType == ReportType.OneLine)
            {
                AddRemoveViews<OneLineViewComposer>(option.IsReportVisible, ReportType.OneLine.Region);
			}
			else if (option.ReportType == ReportType.Riser)
			{
				// Riser, and further down loop layout, graphical area templates and shade drive
				// layout, are built by container composers rather than single report composers.
				AddRemoveViews<RiserContainerViewComposer>(option.IsReportVisible, ReportType.Riser.Region);
			}
			else if (option.ReportType == ReportType.ReportPackage)
			{
				// The report package has its own composer and region, like every other report type
				// in this list.
				AddRemoveViews<ReportPackageViewComposer>(option.IsReportVisible, ReportType.ReportPackage.Region);
			}
            else if (option.ReportType == ReportType.Wiring)
            {
                AddRemoveViews<WiringViewComposer>(option.IsReportVisible, ReportType.Wiring.Region);
            }
            else if (option.ReportType == ReportType.ShadeSchedule)
            {
                AddRemoveViews<ShadeScheduleViewComposer>(option.IsReportVisible, ReportType.ShadeSchedule.Region);
            }
            else if (option.ReportType == ReportType.DMXChannel)
            {
                AddRemoveViews<DMXChannelViewComposer>(option.IsReportVisible, ReportType.DMXChannel.Region);
            }
            else if (option.ReportType == ReportType.DeviceInstallation)
            {
                AddRemoveViews<DeviceInstallationViewComposer>(option.IsReportVisible, ReportType.DeviceInstallation.Region);
            }
            else if (option.ReportType == ReportType.KeypadProgramming)
            {
                AddRemoveViews<KeypadProgrammingViewComposer>(option.IsReportVisible, ReportType.KeypadProgramming.Region);
            }
            else if (option.ReportType == ReportType.SequenceOfOperations)
            {
                AddRemoveViews<SequenceOfOperationsViewComposer>(option.IsReportVisible, ReportType.SequenceOfOperations.Region);
            }
            else if (option.ReportType == ReportType.BallastLinkSchedule)
            {
                AddRemoveViews<BallastLinkScheduleReportViewComposer>(option.IsReportVisible, ReportType.BallastLinkSchedule.Region);
            }
            else if (option.ReportType == ReportType.PanelSchedule)
            {
                AddRemoveViews<PanelScheduleViewComposer>(option.IsReportVisible, ReportType.PanelSchedule.Region);
            }
            else if (option.ReportType == ReportType.LoadWiring)
            {
                AddRemoveViews<LoadWiringViewComposer>(option.IsReportVisible, ReportType.LoadWiring.Region);
            }
            else if (option.ReportType == ReportType.BACnet)
            {
                AddRemoveViews<BACnetReportViewComposer>(option.IsReportVisible, ReportType.BACnet.Region);
            }
            else if (option.ReportType == ReportType.LoopLayout)
            {
                AddRemoveViews<LoopLayoutContainerViewComposer>(option.IsReportVisible, ReportType.LoopLayout.Region);
            }
            else if (option.ReportType == ReportType.DMXSchedule)
            {
                AddRemoveViews<DMXScheduleViewComposer>(option.IsReportVisible, ReportType.DMXSchedule.Region);
            }
            else if (option.ReportType == ReportType.ControlIntent)
            {
                AddRemoveViews<ControlIntentViewComposer>(option.IsReportVisible, ReportType.ControlIntent.Region);
            }
            else if (option.ReportType == ReportType.GraphicalAreaTemplates)
            {
                AddRemoveViews<GraphicalAreaTemplatesContainerViewComposer>(option.IsReportVisible, ReportType.GraphicalAreaTemplates.Region);
            }
            else if(option.ReportType == ReportType.FixtureAssumptions)
            {
                AddRemoveViews<FixtureAssumptionsViewComposer>(option.IsReportVisible, ReportType.FixtureAssumptions.Region);
            }
            else if (option.ReportType == ReportType.PreStartupChecklist)
            {
                AddRemoveViews<PreStartupChecklistReportViewComposer>(option.IsReportVisible, ReportType.PreStartupChecklist.Region);
            }
            else if (option.ReportType == ReportType.ShadeDriveLayout)
            {
                AddRemoveViews<ShadeDriveLayoutContainerViewComposer>(option.IsReportVisible, ReportType.ShadeDriveLayout.Region);
            }
            else if (option.ReportType == ReportType.SpecSheetsCover)
            {
                AddRemoveViews<SpecSheetsCoverViewComposer>(option.IsReportVisible, ReportType.SpecSheetsCover.Region);
            }
            else if (option.ReportType == ReportType.RFIReport)
            {
                AddRemoveViews<RFIReportViewComposer>(option.IsReportVisible, ReportType.RFIReport.Region);
            }
            else if (option.ReportType == ReportType.PoEConnectionReport)
            {
                AddRemoveViews<PoEConnectionReportViewComposer>(option.IsReportVisible, ReportType.PoEConnectionReport.Region);
            }
        }
    }

    /// <summary>
    /// VC is the composer type to create and must derive from ViewComposer. The region name comes
    /// from the report type.
    /// </summary>
    private void AddRemoveViews<VC>(bool isReportVisible, string regionName) where VC:ViewComposer
    {
        if (isReportVisible)
        {
            // Creates a composer of type VC whose views are placed in regionName.
            CreateViewComposer<VC>(regionName);
        }
        else
        {
            // Hiding clears the whole region by name rather than a particular composer, so
            // everything placed in that region is destroyed.
            DestroyViewsInRegion(regionName);
        }
    }
}
