/*
 * Supplies the heading and display flags for the loop layout report's title block, recomputing
 * each one on every read from the preference manager or the current project, so nothing is cached.
 * The report data and common data come from two overridable singleton properties, which is how a
 * subclass reuses the same logic for another data source. The bound view re-reads these values
 * only when RefreshReport raises change notifications, and it does that only when the report
 * becomes visible.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Xaml.Behaviors;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;


namespace Belridor.Gulliver.QuantumResi.Reports;

public class LoopLayoutTitleBlockViewModel : GraphicalTitleBlockViewModel
{
	private const string preferenceGroup = "LoopLayoutReport";

	private const string booleanOptionsPreference = "BooleanOptions";

	//
	// Summary:
	//     Gets the report common data.
	//
	// Value:
	//     The report common data.
	protected override IGraphicalReportCommonData ReportCommonData => Singleton<LoopLayoutReportCommonDataForView>.Instance;

	//
	// Summary:
	//     Gets the graphical layout report data.
	//
	// Value:
	//     Graphical layout report data.
	protected override IGraphicalReportLayoutData GraphicalLayoutReportData => Singleton<LoopLayoutReportDataForView>.Instance;

	//
	// Summary:
	//     Gets the title block heading.
	//
	// Value:
	//     Heading to the title block.
	public override string TitleBlockHeading
	{
		// A Details page gets the base heading, a second localized string and the page's name,
		// joined by single spaces. Any other page gets the digital-only heading when that
		// preference flag is set, and the plain heading otherwise.
		get
		{
			string result;
			if (GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.FloorPlanReportPageType == FloorPlanReportPageType.Details)
			{
				// A selected page that is not a GraphicalSheet is cast straight to
				// IGraphicsNotice, so a Details page must be one of those two types.
				GraphicalSheet graphicalSheet = ReportCommonData.SelectedPage as GraphicalSheet;
				// With canvas advanced features the name is "floor/sheet", for example "Level
				// 1/Sheet A"; without them it is only "Sheet A".
				string arg = ((graphicalSheet == null) ? ((IGraphicsNotice)ReportCommonData.SelectedPage).GetCultureSpecificName(ReportUtilities.ReportCultureInfo) : (DoesSupportCanvasAdvanceFeatures ? $"{graphicalSheet.ParentFloor.Name}/{graphicalSheet.Name}" : graphicalSheet.Name));
				result = $"{ViewModelBase.languageManager.GetString(I18NStringKey.SMDialogboxErrorLoopLayoutReport, ReportUtilities.ReportCultureInfo)} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TLDeviceAllocationDeviceType, ReportUtilities.ReportCultureInfo)} {arg}";
			}
			else if (IsShowOnlyDigitalDevices)
			{
				result = ViewModelBase.languageManager.GetString(I18NStringKey.FPHeadingLoopLayoutReportForOnlyDigitalDevices, ReportUtilities.ReportCultureInfo);
			}
			else
			{
				result = ViewModelBase.languageManager.GetString(I18NStringKey.SMDialogboxErrorLoopLayoutReport, ReportUtilities.ReportCultureInfo);
			}
			return result;
		}
	}

	/// <summary>
	/// Read from the global configuration's product type each time, so it always follows the
	/// current product.
	/// </summary>
	public bool DoesSupportCanvasAdvanceFeatures => GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures();

	//
	// Summary:
	//     Gets a value indicating whether [show based on document].
	//
	// Value:
	//     true if [show based on document]; otherwise, false.
	public bool ShowBasedOnDocument => (((PreferenceEnumerations.LoopLayoutReportBooleanOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("LoopLayoutReport", "BooleanOptions", PreferenceTypes.Design)).HasFlag(PreferenceEnumerations.LoopLayoutReportBooleanOptions.ShowBasedOnDocument) ? true : false);

	//
	// Summary:
	//     Gets a value indicating whether this instance is show only digital devices.
	//
	// Value:
	//     true if this instance is show only digital devices; otherwise, false.
	public bool IsShowOnlyDigitalDevices => (((PreferenceEnumerations.LoopLayoutReportBooleanOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("LoopLayoutReport", "BooleanOptions", PreferenceTypes.Design)).HasFlag(PreferenceEnumerations.LoopLayoutReportBooleanOptions.ShowOnlyDigitalDevices) ? true : false);

	//
	// Summary:
	//     Gets a value indicating whether this instance is show shades on Report
	//
	// Value:
	//     true if this instance is show shades; otherwise, false.
	public bool IsShowShadesChecked
	{
		get
		{
			PreferenceEnumerations.LoopLayoutReportBooleanOptions loopLayoutReportBooleanOptions = (PreferenceEnumerations.LoopLayoutReportBooleanOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("LoopLayoutReport", "BooleanOptions", PreferenceTypes.Design);
			if (ProductInfoHelper.AreShadeModelsAvailable())
			{
				return loopLayoutReportBooleanOptions.HasFlag(PreferenceEnumerations.LoopLayoutReportBooleanOptions.IsShowShadesChecked);
			}
			return false;
		}
	}

	//
	// Summary:
	//     Gets a value indicating whether this instance is project has interface.
	//
	// Value:
	//     true if this instance is project has interface; otherwise, false.
	public bool IsProjectHasInterface => (from fa in Project.Fetch().GetDomains().First().RootArea.GetAllSwitchLegs()
		.SelectMany((SwitchLeg swlg) => swlg.ObservableFixtureAssignments)
		where fa.DefaultAssignedGraphicalObject != null && ((GraphicalFixtureAssignment)fa.DefaultAssignedGraphicalObject).InterfaceOnSwitchLeg != null
		select fa).Any();

	//
	// Summary:
	//     Gets a value indicating whether this instance is project has Alco.
	//
	// Value:
	//     true if this instance is project has Alco; otherwise, false.
	public bool DoesProjectHaveALCR => (from swl in Project.Fetch().GetDomains().First().RootArea.GetAllSwitchLegs()
		where swl.ELCDModelInfo != null
		select swl).Any();

	//
	// Summary:
	//     Gets a value indicating whether this instance has oblania warning.
	//
	// Value:
	//     true if this instance has oblania warning; otherwise, false.
	public bool OblaniaNodeHasWarning => Project.Fetch().ObservableGraphicalFloorPlans.Any((GraphicalSheet fp) => fp.ObservableGraphicalObjects.Any((GraphicalDomainObjectBase gdo) => gdo.IsOblaniaHubOrNode() && !string.IsNullOrEmpty(gdo.ValidateIsInWirelessHubRange())));

	//
	// Summary:
	//     Gets a value indicating whether this instance has ccx warning.
	//
	// Value:
	//     true if this instance has ccx warning; otherwise, false.
	public bool CCXNodeHasWarning => Project.Fetch().ObservableGraphicalFloorPlans.Any((GraphicalSheet fp) => fp.ObservableGraphicalObjects.Any((GraphicalDomainObjectBase gdo) => gdo.IsCompatibleWithCCXConnection() && !string.IsNullOrEmpty(gdo.ValidateIsInWirelessHubRange())));

	//
	// Summary:
	//     Gets a value indicating whether [show LTE modem warning].
	//
	// Value:
	//     true if [show LTE modem warning]; otherwise, false.
	public bool ShowLTEModemWarning => Project.Fetch().ObservableGraphicalFloorPlans.Any((GraphicalSheet fp) => fp.ObservableGraphicalObjects.Any((GraphicalDomainObjectBase gdo) => gdo.IsLTEModem()) && Project.Fetch().EnableWarningForLTEModem);

	//
	// Summary:
	//     Refreshes the report.
	//
	// Parameters:
	//   eventArgs:
	//     The event arguments.
	protected override void RefreshReport(UICommunicationEventArgs eventArgs)
	{
		// Events whose data is not a ReportOption, or whose report is hidden, are ignored, so a
		// hidden report does no refresh work.
		if (eventArgs.Data is ReportOption && (eventArgs.Data as ReportOption).IsReportVisible)
		{
			OnPropertyChanged("TitleBlockHeading");
			OnPropertyChanged("ProjectName");
			OnPropertyChanged("Location");
			OnPropertyChanged("ProjectNumber");
			OnPropertyChanged("CreatedBy");
			OnPropertyChanged("FileName");
			OnPropertyChanged("DocumentRevision");
			OnPropertyChanged("Date");
			OnPropertyChanged("PageNumber");
			OnPropertyChanged("PrintPageNumber");
			OnPropertyChanged("SelectedFloorPlanReportPageInfo");
			OnPropertyChanged("IsProjectHasQuantumHub");
			OnPropertyChanged("IsProjectHasInterface");
			OnPropertyChanged("DoesProjectHaveALCR");
			OnPropertyChanged("IsShowOnlyDigitalDevices");
			OnPropertyChanged("IsShowShadesChecked");
			OnPropertyChanged("ShowBasedOnDocument");
			OnPropertyChanged("OblaniaNodeHasWarning");
			OnPropertyChanged("CCXNodeHasWarning");
			OnPropertyChanged("ShowLTEModemWarning");
			OnPropertyChanged("DoesSupportCanvasAdvanceFeatures");
		}
	}
}
