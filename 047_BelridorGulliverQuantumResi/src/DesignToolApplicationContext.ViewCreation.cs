/*
 * Turns a requested view Type, plus an optional name, into a new view object for the shell to
 * show. The method works out the name, then switches on the type's simple name. Most cases read a
 * model object stored earlier in RegisteredViews under that Type and name. They cast it to
 * IBusinessModelView or BindingModelViewBase and pass it to the view's constructor. Other cases
 * build the view with no model and never read the registry. Every call creates a fresh instance,
 * nothing is cached here, and a name that no case matches returns null.
 */
using IBusinessModelView = Belridor.Gulliver.UIFramework.WpfCore.UIContext;
using BindingModelViewBase = Belridor.Gulliver.UIFramework.WpfCore.UIContext;
using System;
using System.Windows;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.DatabaseIntegrity;
using Belridor.Gulliver.QuantumResi.FirmwareUpgrade;
using Belridor.Gulliver.QuantumResi.MoveSystemCluster;
using Belridor.Gulliver.QuantumResi.NetworkDiagnostics;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Quotes;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.QuantumResi.Transfer.TransferInput;
using Belridor.Gulliver.QuantumResi.Transfer.TransferOutput;
using Belridor.Gulliver.QuantumResi.Transfer.TransferDetails;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.QuantumResi.ProjectWizard;
using Belridor.Gulliver.QuantumResi.DatabaseMerge;
using Belridor.Gulliver.QuantumResi.ProjectSetting;
using Belridor.Gulliver.QuantumResi.ProjectColorSelection;
using Belridor.Gulliver.QuantumResi.IntegrationCommandSets;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;
using Belridor.Gulliver.QuantumResi.ChangeCurrencyCode;
using Belridor.Gulliver.QuantumResi.ExportToMyProject;
using Belridor.Gulliver.QuantumResi.DALIParameterExtraction;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.VerifyBallastCommunication;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions.RemapBallastAddressView;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions.ResolveDuplicateAddressView;
using Belridor.ProcessorTransfer;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Content;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.QuantumResi.Diagnostics;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.QuantumResi.SessionExceptionCache;
using Belridor.Gulliver.QuantumResi.FloorPlan.Popups;
using Belridor.Gulliver.QuantumResi.Main.FeatureFlagOverride;
using Belridor.Gulliver.QuantumResi.Main.OnPrem;
using Belridor.Gulliver.QuantumResi.Activation.ActivateOblaniaDevices.ActivateOblaniaDevicesLeftView.BLEActivationSteps;
using Belridor.Gulliver.QuantumResi.Main.Login;
using Belridor.Gulliver.QuantumResi.PlaceIntegration;
using Belridor.Gulliver.QuantumResi.ProjectSetting.DayNightModeSettings;
using Belridor.Gulliver.QuantumResi.Programming.WeatherProgramming;

namespace Belridor.Gulliver.QuantumResi
{
	/// <summary>
	/// Custom implementation of the ApplicationContext class for Design Tool application
	/// </summary>
	partial class DesignToolApplicationContext : ApplicationContext
	{
		/// <summary>
		/// Method for creating the view object based on the ViewType and Name
		/// </summary>
		public override IView GetView(Type viewType, string viewName)
		{
			// Only a null or empty name is replaced; a name made of spaces is kept and used as the
			// registry key as given. For example, GetView(typeof(DesignView), null) sets viewName
			// to "DesignView", so the model is read from
			// RegisteredViews[typeof(DesignView)]["DesignView"]. viewType is dereferenced here or
			// in the switch just below, so a null viewType throws NullReferenceException before
			// any case runs.
			if (string.IsNullOrEmpty(viewName))
				viewName = viewType.Name;

			// The case is chosen by the type's simple Name and never by viewName. viewName only
			// picks which registered model goes to the new view, so one view class can be opened
			// over several models registered under different names. Labels are compared with
			// ordinal, case-sensitive string equality. C# rejects duplicate constant labels at
			// compile time, so a name can appear in only one case across all regions. nameof
			// labels follow a renamed type at compile time; string-literal labels do not.
			switch (viewType.Name)
			{
				// This case sits outside every region. Regions only group cases for the editor and
				// play no part in matching, so where a case is placed never changes which view is
				// returned. It reads no model, so no registry entry is needed for it.
				case nameof(OnPremPackageUploadView):
					return new OnPremPackageUploadView();
				#region Shell
				// The concrete name and the interface name both reach Shell, so a caller asking
				// with typeof(IShell) still gets the concrete window. Shell takes no model, so
				// neither name needs a RegisteredViews entry, and viewName is ignored on this
				// path.
				case "Shell":
				case "IShell":
					return new Shell();
				#endregion

				#region Main
				// The Main screens are built with parameterless constructors and never index
				// RegisteredViews. They work even when nothing is registered for the requested
				// type, and the viewName computed above has no effect here.
				case nameof(RequestAccessView):
					return new RequestAccessView();
				case nameof(UserProfileView):
					return new UserProfileView();
				case nameof(NotificationCenterView):
					return new NotificationCenterView();
				case nameof(AboutView):
					return new AboutView();
				case nameof(SaveWithNotesView):
					return new SaveWithNotesView();
				case nameof(ShortcutView):
					return new ShortcutView();
				case nameof(SupportView):
					return new SupportView();
				case nameof(SupportFileView):
					return new SupportFileView();
				#endregion

				#region Content
				// These labels are string literals, so the compiler does not tie them to the
				// classes they construct. If one of these classes is renamed, the label still
				// matches only the literal text, and a request carrying the new type name falls
				// through to the null default.
				case "ContentView":
					return new ContentView();
				case "ClassicContentView":
					return new ClassicContentView();
				case "StandaloneQSClassicContentView":
					return new StandaloneQSClassicContentView();
				#endregion

				#region Firmware Upgrade
				// From here most cases follow one pattern: a two-level lookup
				// RegisteredViews[viewType][viewName], then an explicit cast before the
				// constructor call. An explicit cast to an interface throws InvalidCastException
				// when the stored object does not implement it. A stored null passes through the
				// cast and reaches the constructor as null.
				case nameof(ProcessorFirmwareUpgradeWizardView):
					return new ProcessorFirmwareUpgradeWizardView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(FirmwareSelectionView):
					return new FirmwareSelectionView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ProcessorFirmwareUpgradeView):
					return new ProcessorFirmwareUpgradeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The upgrade wizard and each of its selection, query-result and tree steps are
				// separate cases, and each reads the model registered under its own type and name.
				// This method never hands the wizard's model to its steps, so every step type
				// needs its own registry entry before it can be requested.
				case nameof(PegasusFirmwareUpgradeWizardView):
					return new PegasusFirmwareUpgradeWizardView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PegasusFirmwareUpgradeProcessorSelectionView):
					return new PegasusFirmwareUpgradeProcessorSelectionView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PegasusFirmwareQueryResultView):
					return new PegasusFirmwareQueryResultView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PegasusFirmwareUpgradeSelectLinksAndDevicesView):
					return new PegasusFirmwareUpgradeSelectLinksAndDevicesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PegasusFirmwareUpgradeLinkSelectionTreeView):
					return new PegasusFirmwareUpgradeLinkSelectionTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PegasusFirmwareUpgradeDeviceSelectionTreeView):
					return new PegasusFirmwareUpgradeDeviceSelectionTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region Programming
				// nameof(ShareSceneView) compiles to the constant "ShareSceneView", so it behaves
				// at run time exactly like the literal labels next to it. The only difference is
				// that this label follows a rename of the class.
				case nameof(ShareSceneView):
					return new ShareSceneView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "CalendarLeftNavView":
					return new CalendarLeftNavView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "CalendarMainView":
					return new CalendarMainView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "CalendarDetailView":
					return new CalendarDetailView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "TimeClockEventOccurenceView":
					return new TimeClockEventOccurenceView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "NoSharedSceneAlertView":
					return new NoSharedSceneAlertView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "UseSharedSceneView":
					return new UseSharedSceneView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The constructor is qualified with the FirmwareUpgrade namespace, so this label
				// always builds that namespace's class. Matching uses only the simple name, so a
				// request by any type named FirmwareUpgradeView, from any namespace, lands here.
				case "FirmwareUpgradeView":
					return new FirmwareUpgrade.FirmwareUpgradeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region TerminalWindow
				// nameof on a fully qualified name yields only its last identifier, so this label
				// is the plain string "TerminalWindowView" and not the namespace path. The
				// constructor call is written with a shorter, relative qualification but names the
				// same class.
				case nameof(Belridor.Gulliver.QuantumResi.TerminalWindow.TerminalWindowView):
					return new TerminalWindow.TerminalWindowView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region Network Diagnostics
				// The network-diagnostics container and its processor, designer-to-server and
				// server views are resolved independently. None of them receives the container's
				// model through this method, so each needs its own entry in RegisteredViews.
				case "NetworkDiagnosticsView":
					return new NetworkDiagnosticsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ProcessorNetworkDiagnosticView":
					return new ProcessorNetworkDiagnosticView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DesignerToServerNetworkDiagnosticView":
					return new DesignerToServerNetworkDiagnosticView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ServerDiagnosticsView":
					return new ServerDiagnosticsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region Move System Cluster
				// Like its neighbours, this case needs a model already registered under the
				// requested type and viewName. The cast requires that object to implement
				// IBusinessModelView.
				case "MoveSystemClusterView":
					return new MoveSystemClusterView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region Design
				// Each Design screen reads the model registered under the exact type and name the
				// caller passes. Two requests for DesignView with different viewName values
				// therefore give two views over two different registered models.
				case "DesignView":
					return new DesignView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// Two labels build the same ToolBoxView class. The lookup still uses the requested
				// type, so a request by the type named EquipmentToolBoxView reads RegisteredViews
				// under that type and not under ToolBoxView's type. Each alias therefore needs its
				// own registration.
				case "ToolBoxView":
				case "EquipmentToolBoxView":
					return new ToolBoxView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActionSelectorView":
					return new ActionSelectorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "AreaTreeView":
					return new AreaTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "PasteSpecialAreaView":
					return new PasteSpecialAreaView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "PasteSpecialDeviceLocationView":
					return new PasteSpecialDeviceLocationView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DeviceLocationsView":
					return new DeviceLocationsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "PartitionWallsView":
					return new PartitionWallsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "LineItemsView":
					return new LineItemsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DevicesView":
					return new DevicesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "EquipmentLocationsView":
					return new EquipmentLocationsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// This block mixes nameof and literal labels; at run time both are plain string
				// constants. The assignment, audit and properties views below all take an
				// IBusinessModelView.
				case nameof(AvailableComponentsView):
					return new AvailableComponentsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "AssignMoveLoadView":
					return new AssignMoveLoadView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "AssignRemoteMaestroLoadView":
					return new AssignRemoteMaestroLoadView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(AssignmentView):
					return new AssignmentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(AuditResultsView):
					return new AuditResultsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(UnassignWirelessSensorView):
					return new UnassignWirelessSensorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DeviceLocationPropertiesView):
					return new DeviceLocationPropertiesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(EquipmentLocationPropertiesView):
					return new EquipmentLocationPropertiesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(EquipmentAdvancedSettingsView):
					return new EquipmentAdvancedSettingsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DMXColorTableView):
					return new DMXColorTableView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(EquipmentPropertiesView):
					return new EquipmentPropertiesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(InternationalEquipmentPropertiesView):
					return new InternationalEquipmentPropertiesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(EquipmentColorView):
					return new EquipmentColorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PropertiesView):
					return new PropertiesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(EngravingView):
					return new EngravingView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(LinkTreeView):
					return new LinkTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// Unlike the link views on either side, this details view is built without a model
				// and never reads RegisteredViews. Registering a model for this name has no effect
				// on what this method returns.
				case "LinkAssignmentDetailsView":
					return new LinkAssignmentDetailsView();
				case "LinkAssignableItemsTreeView":
					return new LinkAssignableItemsTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "LinkAssignedItemsGridView":
					return new LinkAssignedItemsGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "LinkAssignedItemsGraphView":
					return new LinkAssignedItemsGraphView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The zone, switch-leg, segmented-fixture and shade views each take their own
				// registered model. The cast requires every one of those objects to implement
				// IBusinessModelView.
				case nameof(ZonesView):
					return new ZonesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SwitchLegsView):
					return new SwitchLegsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SegmentedFixtureAssignmentView):
					return new SegmentedFixtureAssignmentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ShadeScheduleView):
					return new ShadeScheduleView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ShadeControllableOutputView):
					return new ShadeControllableOutputView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SharedSceneTreeView):
					return new SharedSceneTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// These are literal labels. The preset tree-and-grid view and the
				// assignable-object tree are separate cases, so each needs its own registered
				// model.
				case "PresetAssignmentTreeAndGridView":
					return new PresetAssignmentTreeAndGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "AssignableObjectTreeView":
					return new AssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ProgrammingView":
					return new ProgrammingView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DevicePresetView":
					return new DevicePresetView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The basic, advanced and override screens and the program view are separate cases
				// over separate registered models. This method does not link one screen's data to
				// another's.
				case "HyperionBasicView":
					return new HyperionBasicView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "HyperionAdvancedView":
					return new HyperionAdvancedView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "HyperionOverrideView":
					return new HyperionOverrideView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ProgramHyperionView":
					return new ProgramHyperionView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "LeftNavButtonSelectorView":
					return new LeftNavButtonSelectorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "AdvancedConditionalProgrammingView":
					return new AdvancedConditionalProgrammingView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "AdvancedConditionalTriggerSelectorView":
					return new AdvancedConditionalTriggerSelectorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// This case casts to BindingModelViewBase instead of IBusinessModelView. The
				// registered object must derive from that class; an object that only implements
				// IBusinessModelView throws InvalidCastException here.
				case nameof(OnBoardingPopUpView):
					return new OnBoardingPopUpView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(DevicePickerView):
					return new DevicePickerView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ButtonPropertiesView):
					return new ButtonPropertiesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(HWQSButtonPropertiesView):
					return new HWQSButtonPropertiesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PresetSelectionView):
					return new PresetSelectionView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ButtonTypeView):
					return new ButtonTypeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// DefineScenesView needs a BindingModelViewBase, but the scene configuration and
				// detail cases just below cast to IBusinessModelView. The three scene screens can
				// therefore be registered with models of different types.
				case nameof(DefineScenesView):
					return new DefineScenesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(SceneConfigurationView):
					return new SceneConfigurationView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SceneDetailView):
					return new SceneDetailView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DefineShadePresetsView):
					return new DefineShadePresetsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ShadePresetConfigurationView):
					return new ShadePresetConfigurationView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ShadePresetDetailView):
					return new ShadePresetDetailView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// Occupancy programming has separate labels and classes for the plain and the HWQS
				// variants. Which one is built depends only on the Type the caller passes; this
				// method makes no other check.
				case nameof(OccupancyGroupProgrammingView):
					return new OccupancyGroupProgrammingView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DefineOccupancyView):
					return new DefineOccupancyView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(HWQSDefineOccupancyView):
					return new HWQSDefineOccupancyView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The time-clock tree and detail views are separate requests, each with its own
				// registry entry and its own IBusinessModelView cast.
				case nameof(TimeClockTreeView):
					return new TimeClockTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(TimeClockDetailView):
					return new TimeClockDetailView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(VacationModeView):
					return new VacationModeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// Left and right panes are requested separately, and each gets the model
				// registered for its own type. Any link between the two panes must come from the
				// objects registered, not from this method.
				case nameof(DaliEmergencyTestLeftView):
					return new DaliEmergencyTestLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DaliEmergencyTestRightView):
					return new DaliEmergencyTestRightView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(IntegrationIdConfigurationView):
					return new IntegrationIdConfigurationView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The natural-light screens use three distinct names: left, right panel and right.
				// Each is matched exactly, so "RightPanel" and "Right" never fall into each
				// other's case.
				case nameof(NaturalLightOptimizationLeftView):
					return new NaturalLightOptimizationLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(NaturalLightOptimizationRightPanelView):
					return new NaturalLightOptimizationRightPanelView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(NaturalLightOptimizationRightView):
					return new NaturalLightOptimizationRightView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PresenceDetectionRightView):
					return new PresenceDetectionRightView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PresenceDetectionLeftView):
					return new PresenceDetectionLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The variable tree, main and detail views each cast their own registered object.
				// A single shared model would have to be registered three times, once under each
				// type.
				case nameof(VariableTreeView):
					return new VariableTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(VariableMainView):
					return new VariableMainView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(VariableDetailView):
					return new VariableDetailView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SequenceTreeView):
					return new SequenceTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region Database Integrity
				// This region holds a single case, which reads a model like the others.
				case "DatabaseIntegrityDetailsView":
					return new DatabaseIntegrityDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region Quotes
				// RestoreFromCloudView sits among the quote screens, but grouping has no effect on
				// matching. Its label is a nameof while its neighbours are literals.
				case "QuoteView":
					return new QuoteView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "CPQQuoteView":
					return new CPQQuoteView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "QuoteInfoView":
					return new QuoteInfoView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "SendToQuotesToolView":
					return new SendToQuotesToolView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(RestoreFromCloudView):
					return new RestoreFromCloudView((IBusinessModelView)RegisteredViews[viewType][viewName]);	
				case "SendToQuotesToolSummaryView":
					return new SendToQuotesToolSummaryView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				// These two cases sit outside any region. The place-sync view requires a
				// BindingModelViewBase, while the name-confirmation view below it takes an
				// IBusinessModelView.
				case "PlaceIntegrationSyncView":
					return new PlaceIntegrationSyncView((BindingModelViewBase) RegisteredViews[viewType][viewName]);

				case "ProjectNameConfirmationView":
					return new ProjectNameConfirmationView((IBusinessModelView) RegisteredViews[viewType][viewName]);

				#region Sequences

				// The sequence detail and steps views are resolved separately from
				// SequenceTreeView in the Programming region, and each reads its own entry.
				case nameof(SequenceDetailView):
					return new SequenceDetailView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SequenceStepsView):
					return new SequenceStepsView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#endregion

				#region Activate

				// Every activation screen here takes a model, including the trees, detail panes,
				// app download, sync, finalize and file-transfer steps. Each of these names needs
				// a registry entry under its own type.
				case "ActivateView":
					return new ActivateView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateDevicesDetailsView":
					return new ActivateDevicesDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateDevicesTreeView":
					return new ActivateDevicesTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "IdentifyDevicesTreeView":
					return new IdentifyDevicesTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// Q96IdentifyDevicesView uses a nameof label among literal ones and follows a
				// rename of its class; the literal labels around it do not.
				case nameof(Q96IdentifyDevicesView):
					return new Q96IdentifyDevicesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateProcessorsLeftView":
					return new ActivateProcessorsLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateProcessorsRightView":
					return new ActivateProcessorsRightView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateBallastsTreeView":
					return new ActivateBallastsTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateBallastsDetailsView":
					return new ActivateBallastsDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateQSMDevicesTreeView":
					return new ActivateQSMDevicesTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateQSMDevicesDetailsView":
					return new ActivateQSMDevicesDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DownloadActivationAppView":
					return new DownloadActivationAppView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "SyncDataWithAppView":
					return new SyncDataWithAppView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "SyncWithProcessorView":
					return new SyncWithProcessorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "FinalizeDevicesView":
					return new FinalizeDevicesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ManualFileTransferView":
					return new ManualFileTransferView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "UsbFileTransferView":
					return new UsbFileTransferView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// This device group has four panes: left, tree, details and top. Each pane is a
				// separate request and reads a separate registered model.
				case "ActivateOblaniaDevicesLeftView":
					return new ActivateOblaniaDevicesLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateOblaniaDevicesTreeView":
					return new ActivateOblaniaDevicesTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateOblaniaDevicesDetailsView":
					return new ActivateOblaniaDevicesDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "ActivateOblaniaDevicesTopView":
					return new ActivateOblaniaDevicesTopView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#endregion Activate

				#region Transfer

				// TransferView uses nameof, while the input, output and details views use
				// literals. Those three classes come from the Transfer sub-namespaces imported at
				// the top of the file.
				case nameof(TransferView):
					return new TransferView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				case "TransferInputView":
					return new TransferInputView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				case "TransferOutputView":
					return new TransferOutputView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				case "TransferDetailsView":
					return new TransferDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#endregion Transfer

				#region Diagnostics

				// The diagnostics screens come in left/right/content or tree/details/content sets.
				// Each member of a set is resolved on its own, so a content view never receives
				// its panes' models through this method.
				case "DiagnosticsView":
					return new DiagnosticsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticDeviceContentView":
					return new DiagnosticDeviceContentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "QuantumDeviceDiagnosticsDetailsView":
					return new QuantumDeviceDiagnosticsDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "QuantumDeviceDiagnosticsTreeView":
					return new QuantumDeviceDiagnosticsTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsZoneTreeView":
					return new DiagnosticsZoneTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsIdentifyLoadsLeftView":
					return new DiagnosticsIdentifyLoadsLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsIdentifyLoadsRightView":
					return new DiagnosticsIdentifyLoadsRightView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsIdentifyLoadsContentView":
					return new DiagnosticsIdentifyLoadsContentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// ActivityReportContentView is the one nameof label in this region. It matches by
				// simple name like the literal labels around it.
				case nameof(ActivityReportContentView):
					return new ActivityReportContentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsSensorLeftView":
					return new DiagnosticsSensorLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsSensorRightView":
					return new DiagnosticsSensorRightView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsSensorContentView":
					return new DiagnosticsSensorContentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsBallastLeftView":
					return new DiagnosticsBallastLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsBallastRightView":
					return new DiagnosticsBallastRightView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsBallastContentView":
					return new DiagnosticsBallastContentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsDMXLoadsTreeView":
					return new DiagnosticsDMXLoadsTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsDMXLoadsDetailsView":
					return new DiagnosticsDMXLoadsDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DiagnosticsDMXLoadsContentView":
					return new DiagnosticsDMXLoadsContentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region Reports

				// Most report parameter screens take an IBusinessModelView. The engraving,
				// integration and BACnet report screens further down cast to BindingModelViewBase,
				// so the registered object for each must match that screen's cast.
				case nameof(BOMReportParametersView):
					return new BOMReportParametersView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// These diagnostics views are grouped under Reports, but grouping does not affect
				// matching. Each still reads the model registered under its own type.
				case nameof(DiagnosticsLeapDevicesContentView):
					return new DiagnosticsLeapDevicesContentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DiagnosticsLeapDevicesLeftView):
					return new DiagnosticsLeapDevicesLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DiagnosticsLeapDevicesRightView):
					return new DiagnosticsLeapDevicesRightView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DiagnosticsProcessorView):
					return new DiagnosticsProcessorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SpecSheetsCoverReportParametersView):
					return new SpecSheetsCoverReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(RFIReportParametersView):
					return new RFIReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
                case nameof(LoadScheduleReportParametersView):
					return new LoadScheduleReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(DevicesReportParametersView):
					return new DevicesReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(OneLineReportParametersView):
					return new OneLineReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(RiserReportParametersView):
					return new RiserReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				// The engraving report, its popup and its review view require
				// BindingModelViewBase. The title-block and project-detail cases between them use
				// IBusinessModelView.
				case nameof(EngravingReportView):
					return new EngravingReportView((BindingModelViewBase) RegisteredViews[viewType][viewName]);
				case nameof(EngravingPopupUserControl):
					return new EngravingPopupUserControl((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(RiserReportTitleBlockView):
					return new RiserReportTitleBlockView((IBusinessModelView) RegisteredViews[viewType][viewName]);
                case nameof(ProjectDetailView):
                    return new ProjectDetailView((IBusinessModelView)RegisteredViews[viewType][viewName]);
                case nameof(EngravingReportReviewView):
					return new EngravingReportReviewView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				// The integration and BACnet report parameter screens also cast to
				// BindingModelViewBase. An IBusinessModelView-only model registered for either one
				// throws at the cast.
				case nameof(IntegrationReportParametersView):
					return new IntegrationReportParametersView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(BACnetReportParametersView):
					return new BACnetReportParametersView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				// The container, edit, general report and report-centre views take an
				// IBusinessModelView from the registry, keyed by the requested type and viewName.
				case nameof(ReportContainerView):
					return new ReportContainerView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(HomeOwnerEditReportView):
					return new HomeOwnerEditReportView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ReportView):
					return new ReportView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ProjectInformationReportParametersView):
					return new ProjectInformationReportParametersView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SequenceOfOperationsReportParametersView):
					return new SequenceOfOperationsReportParametersView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PreStartupChecklistReportParametersView):
					return new PreStartupChecklistReportParametersView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ReportCenterView):
					return new ReportCenterView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region Project Wizard

				// WizardView is qualified both in nameof and in the constructor. nameof still
				// yields just "WizardView", so any type with that simple name lands here and gets
				// the Common.Wizard class.
				case nameof(Common.Wizard.WizardView):
					return new Common.Wizard.WizardView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ProjectLocationView):
					return new ProjectLocationView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SelectProjectNameView):
					return new SelectProjectNameView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// As with the wizard, the qualified nameof reduces to "ProjectPropertiesView", and
				// the constructor pins the class to the ProjectSetting namespace.
				case nameof(ProjectSetting.ProjectPropertiesView):
					return new ProjectSetting.ProjectPropertiesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ProjectInformationView):
					return new ProjectInformationView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The label uses the unqualified name while the constructor names the
				// ProjectWizard namespace. Both give the label string "MyProjectsSetupView"; the
				// space after nameof is allowed by the language.
				case nameof (MyProjectsSetupView):
					return new ProjectWizard.MyProjectsSetupView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// ProductToolBoxView is built without a model, unlike the wizard steps around it,
				// so it needs no registry entry.
				case nameof(ProductToolBoxView):
					return new ProductToolBoxView();
				case nameof(ProjectOptionsView):
					return new ProjectOptionsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The label is unqualified and the constructor is qualified with ProjectSetting.
				// Matching depends only on the simple name "MyRoomPropertiesView".
				case nameof(MyRoomPropertiesView):
					return new ProjectSetting.MyRoomPropertiesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DefaultColorSelectionView):
					return new DefaultColorSelectionView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#endregion Project Wizard
				#region EngravingManager
				// The wizard and the billing, submission and processing steps cast to
				// BindingModelViewBase. The help window in between is built bare and reads
				// nothing.
				case nameof(EngravingManagerWizardView):
					return new EngravingManagerWizardView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(EngravingManagerHelpWindowView):
					return new EngravingManagerHelpWindowView();
				case nameof(EngravingOrderBillingDetailsView):
					return new EngravingOrderBillingDetailsView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(EngravingOrderSubmissionView):
					return new EngravingOrderSubmissionView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(EngravingOrderProcessingView):
					return new EngravingOrderProcessingView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				#endregion EngravingManager

				#region Add Loads Flow
				// The loads configuration view is built without a model, so it needs no
				// registration.
				case nameof(LoadsConfigurationView):
					return new LoadsConfigurationView();
				#endregion Add Loads Flow

				#region Configuration Wizard
				// None of the configuration wizard screens reads RegisteredViews; each is built
				// with its parameterless constructor and gets no model from this method.
				case nameof(ShadeConfigurationView):
					return new ShadeConfigurationView();
				case nameof(FixtureScheduleView):
					return new FixtureScheduleView();
				case nameof(UserDefinedShadeTemplatesView):
					return new UserDefinedShadeTemplatesView();
				// A request by a type named UserDefinedFixtureScheduleView2 also gets a
				// UserDefinedFixtureScheduleView. Neither label reads the registry, so the two
				// names differ only in the Type the caller passes.
				case nameof(UserDefinedFixtureScheduleView):
				case "UserDefinedFixtureScheduleView2":
					return new UserDefinedFixtureScheduleView(); 
				case nameof(StandaloneQSUserDefinedFixtureScheduleView):
					return new StandaloneQSUserDefinedFixtureScheduleView();
				case nameof(LedFixtureScheduleView):
					return new LedFixtureScheduleView();
				case nameof(BelridorFixturesScheduleView):
					return new BelridorFixturesScheduleView();
				case nameof(EcosystemEmbeddedFixtureScheduleView):
					return new EcosystemEmbeddedFixtureScheduleView();
				case nameof(ControlStationColorView):
					return new ControlStationColorView();
				case nameof(ControlStationNotesView):
					return new ControlStationNotesView();
				#endregion Configuration Wizard
			
				#region Subsystem

				// The subsystem views mix two styles. The power-supply, left, details, assigned
				// and assignable-tree views and the report package view read a model. The
				// loads-details and shade-detail views are built bare.
				case nameof(LinkAssignmentPowerSupplyView):
					return new LinkAssignmentPowerSupplyView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SubsystemLeftView):
					return new SubsystemLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SubsystemDetailsView):
					return new SubsystemDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SubsystemAssignedItemsView):
					return new SubsystemAssignedItemsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SubsystemAssignableItemsTreeView):
					return new SubsystemAssignableItemsTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(LoadsDetailsView):
					return new LoadsDetailsView();
				case nameof(ShadeDetailView):
					return new ShadeDetailView();
				case nameof(ReportPackageParametersView):
					return new ReportPackageParametersView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#endregion Subsystem

				// This case sits outside any region and is built with no model.
				case nameof(LoadBoostPercentageView):
					return new LoadBoostPercentageView();

				#region External User Interface Project
				// This is the only case in its region; it reads and casts a model like the others.
				case nameof(EditToolBoxView):
					return new EditToolBoxView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion
				
				#region Dynamic Keypad Programming

				// The left-nav and detail views take models, but the main configuration view is
				// built bare. Only two of the three configuration panes need registry entries.
				case nameof(DynamicKeypadConfigurationLeftNavView):
					return new DynamicKeypadConfigurationLeftNavView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DynamicKeypadConfigurationMainView):
					return new DynamicKeypadConfigurationMainView();
				case nameof(DynamicKeypadConfigurationDetailView):
					return new DynamicKeypadConfigurationDetailView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DynamicKeypadLoadControlView):
					return new DynamicKeypadLoadControlView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// Each button-selector kind has a distinct label: enclosure, card input, phantom,
				// WCI, dynamic keypad and device. The last two use literals and do not follow
				// renames of their classes.
				case nameof(EnclosureDeviceButtonSelectorView):
					return new EnclosureDeviceButtonSelectorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(VingCardInputSelectorView):
					return new VingCardInputSelectorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(PhantomButtonSelectorView):
					return new PhantomButtonSelectorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(WCIButtonSelectorView):
					return new WCIButtonSelectorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DynamicKeypadButtonSelectorView":
					return new DynamicKeypadButtonSelectorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case "DeviceButtonSelectorView":
					return new DeviceButtonSelectorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion Dynamic Keypad Programming

				#region Reports
				// This second region reuses the title Reports, which C# allows. Its labels are
				// still in the same switch, so none can repeat a name from the first Reports
				// region without a compile error.
				case nameof(WiringReportParametersView):
					return new WiringReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(ShadeScheduleReportParametersView):
					return new ShadeScheduleReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(DMXChannelReportParametersView):
					return new DMXChannelReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(DeviceInstallationReportParametersView):
					return new DeviceInstallationReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(KeypadProgrammingReportParametersView):
					return new KeypadProgrammingReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LoadWiringReportParametersView):
					return new LoadWiringReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(PanelScheduleReportParametersView):
					return new PanelScheduleReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LoopLayoutReportParametersView):
					return new LoopLayoutReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				// The loop-layout report, title block, RCP, legend, notice and content pages each
				// read their own registered model. This method passes no model from one page to
				// another.
				case nameof(LoopLayoutReportView):
					return new LoopLayoutReportView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(DMXScheduleReportParametersView):
					return new DMXScheduleReportParametersView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LoopLayoutTitleBlockView):
					return new LoopLayoutTitleBlockView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LoopLayoutRCPView):
					return new LoopLayoutRCPView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LoopLayoutLegendView):
					return new LoopLayoutLegendView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				// The D-size and letter-size page views are distinct classes with distinct labels,
				// all cast to IBusinessModelView.
				case nameof(DSizeTitleBlockContentView):
					return new DSizeTitleBlockContentView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LetterSizeTitleBlockContentView):
					return new LetterSizeTitleBlockContentView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LetterSizeGeneralNotesContentView):
					return new LetterSizeGeneralNotesContentView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LetterSizeFloorPlanContentView):
					return new LetterSizeFloorPlanContentView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LoopLayoutDefaultGraphicNoticeView):
					return new LoopLayoutDefaultGraphicNoticeView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(BallastLinkScheduleReportParameterView):
					return new BallastLinkScheduleReportParameterView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				#endregion Reports
				// The HVAC scheduling, load-shed tree and configure-all-areas cases sit outside
				// any region and follow the usual lookup-and-cast pattern.
				case nameof(HvacSchedulingDetailView):
					return new HvacSchedulingDetailView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(HvacSchedulingTreeView):
					return new HvacSchedulingTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(LoadShedTreeView):
					return new LoadShedTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ConfigureAllAreasView):
					return new ConfigureAllAreasView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#region Presence Detection/Occupancy Sensor Programming


				// The advanced settings and dependent-area views take models; the timeout popup
				// between them is built bare.
				case nameof(AdvancedPresenceDetectionSettingView):
					return new AdvancedPresenceDetectionSettingView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(TimeoutUpdatePopUpView):
					return new TimeoutUpdatePopUpView();
				case nameof(DefineDependentAreaView):
					return new DefineDependentAreaView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion
				#region Assignable Object Tree Views
				// Each programming target has its own tree class: device, time clock, shared
				// scene, occupancy, sequence, load shed, vacation and security. The HWQS occupancy
				// tree is a separate label from the plain occupancy tree.
				case nameof(DeviceAssignableObjectTreeView):
					return new DeviceAssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(TimeClockAssignableObjectTreeView):
					return new TimeClockAssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SharedSceneAssignableObjectTreeView):
					return new SharedSceneAssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(OccupancyAssignableObjectTreeView):
					return new OccupancyAssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(HWQSOccupancyAssignableObjectTreeView):
					return new HWQSOccupancyAssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SequenceAssignableObjectTreeView):
					return new SequenceAssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(LoadShedAssignableObjectTreeView):
					return new LoadShedAssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(VacationModeAssignableObjectTreeView):
					return new VacationModeAssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SecurityModeAssignableObjectTreeView):
					return new SecurityModeAssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion
				#region Remote Limit
				// The remote-limit and remote IHA dialogs each read a model registered under their
				// own type and name.
				case nameof(RemoteLimitsDialogView):
					return new RemoteLimitsDialogView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion
				#region Remote IHA
				case nameof(RemoteIHADialogView):
					return new RemoteIHADialogView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion
				#region PresetAssignmentGrids
				// The preset grids pair with the assignable-object trees above, one grid per
				// target. A tree and its grid are separate requests with separate registry
				// entries.
				case nameof(DevicePresetAssignmentGridView):
					return new DevicePresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(LoadShedPresetAssignmentGridView):
					return new LoadShedPresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SharedScenePresetAssignmentGridView):
					return new SharedScenePresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(OccupancyPresetAssignmentGridView):
					return new OccupancyPresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ScenesPresetAssignmentGridView):
					return new ScenesPresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SequencePresetAssignmentGridView):
					return new SequencePresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ShadePresetAssignmentGridView):
					return new ShadePresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(TimeClockPresetAssignmentGridView):
					return new TimeClockPresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(VacationModePresetAssignmentGridView):
					return new VacationModePresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SecurityModePresetAssignmentGridView):
					return new SecurityModePresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#endregion
				#region Vacation Mode

				// The vacation properties view and the vacation time-clock events report both cast
				// their registered objects to IBusinessModelView.
				case nameof(VacationModePropertiesView):
					return new VacationModePropertiesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(VacationModeTimeClockEventsReportView):
					return new VacationModeTimeClockEventsReportView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion
				// The main, left-nav and details views for integration command sets are separate
				// requests. Each needs its own entry under its own type.
				case nameof(IntegrationCommandSetsMainView):
					return new IntegrationCommandSetsMainView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(IntegrationCommandSetsLeftNavView):
					return new IntegrationCommandSetsLeftNavView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(IntegrationCommandSetDetailsView):
					return new IntegrationCommandSetDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				// These popups are built with parameterless constructors and never read
				// RegisteredViews, so viewName has no effect on them.
				case nameof(IntegrationIdOffsetPopupView):
					return new IntegrationIdOffsetPopupView();
				case nameof(ChangePassphrasePopupView):
					return new ChangePassphrasePopupView();

				case nameof(BleapPasswordPopupView):
					return new BleapPasswordPopupView();
				
				#region Parameter Extraction
				// This is the only case in its region; its model must implement
				// IBusinessModelView.
				case "DALIParameterExtractionView":
					return new DALIParameterExtractionView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				// The ballast verification and addressing dialogs use parameterless constructors.
				// The replaced-ballast views further down take a BindingModelViewBase instead.
				case nameof(VerifyBallastCommunicationView):
					return new VerifyBallastCommunicationView();
				case nameof(AdvanceAddressingOptionsView):
					return new AdvanceAddressingOptionsView();
				case nameof(UnaddressBallastView):
					return new UnaddressBallastView();
				case nameof(RemapBallastAddressView):
					return new RemapBallastAddressView();
				case nameof(ResolveDuplicateAddressView):
					return new ResolveDuplicateAddressView();
				// The conversion-conflict and migration-information dialogs are built without
				// models.
				case nameof(ConversionConflictMessageDialogView):
					return new ConversionConflictMessageDialogView();
				case nameof(ProjectMigrationInformationView):
					return new ProjectMigrationInformationView();
                // The mail-details and area-function views cast to BindingModelViewBase. The area
                // template settings view is built bare, while the template and areas-tree views
                // cast to IBusinessModelView.
                case nameof(EngravingManagerMailDetailsView):
                    return new EngravingManagerMailDetailsView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaFunctionDetailsView):
					return new AreaFunctionDetailsView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaTemplateSettingsView):
					return new AreaTemplateSettingsView();
				case nameof(AreaTemplateView):
					return new AreaTemplateView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(AreaFunctionsAreasTreeView):
					return new AreaFunctionsAreasTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The currency-code view requires a BindingModelViewBase.
				case nameof(ChangeCurrencyCodeView):
					return new ChangeCurrencyCodeView((BindingModelViewBase)RegisteredViews[viewType][viewName]);

				// These preference pages take a BindingModelViewBase. LegacySupportPreferenceView
				// and CircuitSelectorPanelPreferencesView further down take an IBusinessModelView,
				// so the cast follows each page's constructor and not the page family.
				case nameof(ProgrammingPreferencesView):
					return new ProgrammingPreferencesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ProjectInformationMainView):
					return new ProjectInformationMainView((BindingModelViewBase)RegisteredViews[viewType][viewName]);

				// The import summary, export and merge screens get no model and do not read the
				// registry.
				case nameof(MyProjectsImportSummaryView):
					return new MyProjectsImportSummaryView();
				case nameof(ExportToMyProjectView):
					return new ExportToMyProjectView();
				case nameof(DatabaseMergeView):
					return new DatabaseMergeView();
				// The device, report and load preference pages again need a BindingModelViewBase,
				// while the security mode views after them cast to IBusinessModelView.
				case nameof(DevicePreferencesView):
					return new DevicePreferencesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ReportPreferencesView):
					return new ReportPreferencesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(LoadPreferencesView):
					return new LoadPreferencesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(SecurityModeView):
					return new SecurityModeView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(SecurityModeDetailView):
					return new SecurityModeDetailView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				#region On Premise
				// nameof(Main.OnPrem.ConfigureOnPremServerView) reduces to
				// "ConfigureOnPremServerView". The three server screens in this region are built
				// without models.
				case nameof(Main.OnPrem.ConfigureOnPremServerView):
					return new Main.OnPrem.ConfigureOnPremServerView();
				case nameof(XCBulkOperationView):
					return new XCBulkOperationView();
				case nameof(DeletePlacesOnServerView):
					return new DeletePlacesOnServerView();
				#endregion
				// The feature-flag override screen is built bare and reads nothing from the
				// registry.
				case nameof(FeatureFlagOverrideView):
					return new FeatureFlagOverrideView();

				#region Bacnet Integration
				// All three BACnet integration views cast to BindingModelViewBase.
				case nameof(ConfigureBACnetIntegrationMainView):
					return new ConfigureBACnetIntegrationMainView((BindingModelViewBase) RegisteredViews[viewType][viewName]);
				case nameof(BACnetView):
					return new BACnetView((BindingModelViewBase) RegisteredViews[viewType][viewName]);
				case nameof(BACnetNetworkSettingsView):
					return new BACnetNetworkSettingsView((BindingModelViewBase) RegisteredViews[viewType][viewName]);
				#endregion

				#region Channel Integration
				// The two cases in this region use different casts. ChannelView takes an
				// IBusinessModelView, while ConfigureIntegrationMainView needs a
				// BindingModelViewBase.
				case nameof(ChannelView):
					return new ChannelView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(ConfigureIntegrationMainView):
					return new ConfigureIntegrationMainView((BindingModelViewBase) RegisteredViews[viewType][viewName]);
				#endregion

				#region Telnet
				// The Telnet logins view and the integration-id tree below each read an
				// IBusinessModelView model.
				case nameof(TelnetLoginsView):
					return new TelnetLoginsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				case nameof(IntegrationIdsTreeView):
					return new IntegrationIdsTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#region Where Programmed

				// The main, details and left-nav where-programmed views all cast to
				// BindingModelViewBase.
				case nameof(WhereProgrammedView):
					return new WhereProgrammedView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(WhereProgrammedDetailsView):
					return new WhereProgrammedDetailsView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(LeftNavWhereProgrammedView):
					return new LeftNavWhereProgrammedView((BindingModelViewBase)RegisteredViews[viewType][viewName]);

				#endregion Where Programmed

				// The tuning, template assignment, loads and HVAC grid views each take their own
				// IBusinessModelView model.
				case nameof(VerifyTuningSettingsView):
					return new VerifyTuningSettingsView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(TemplateAssignmentView):
					return new TemplateAssignmentView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(TemplateAssignmentTreeView):
					return new TemplateAssignmentTreeView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(TemplateAssignmentGridView):
					return new TemplateAssignmentGridView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LoadsView):
					return new LoadsView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(HvacLoadsGridView):
					return new HvacLoadsGridView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				// Matching needs no "View" suffix: the two external-sensor classes are matched by
				// their bare simple names like every other case.
				case nameof(ProgramDaylightingView):
					return new ProgramDaylightingView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(ExternalSensorDaylightingLoadAssignmentTree):
					return new ExternalSensorDaylightingLoadAssignmentTree((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(ExternalSensorDaylightingSensorSelection):
					return new ExternalSensorDaylightingSensorSelection((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(ProgramDaylightingLeftNavigationView):
					return new ProgramDaylightingLeftNavigationView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ShadowSensorsLeftNavigation):
					return new ShadowSensorsLeftNavigation((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(NightlightSettingsView):
					return new NightlightSettingsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(InFixtureDaylightingTreeView):
					return new InFixtureDaylightingTreeView((IBusinessModelView) RegisteredViews[viewType][viewName]);

				#region Calibration

				// The calibration tree, details, wizard and sensor-input selector are separate
				// requests, each with its own registered model.
				case nameof(DaylightingCalibrationTreeView):
					return new DaylightingCalibrationTreeView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(DaylightingCalibrationDetailsView):
					return new DaylightingCalibrationDetailsView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(DaylightingCalibrationWizardView):
					return new DaylightingCalibrationWizardView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(SensorInputSelectorView):
					return new SensorInputSelectorView((IBusinessModelView) RegisteredViews[viewType][viewName]);

				#endregion Calibration

				// QuickEntryView needs a BindingModelViewBase. The fine-tune, adjust and
				// measurement views that follow take IBusinessModelView.
				case nameof(QuickEntryView):
					return new QuickEntryView((BindingModelViewBase) RegisteredViews[viewType][viewName]);
				case nameof(FineTuneLightLevelView):
					return new FineTuneLightLevelView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(AdjustDaylightingView):
					return new AdjustDaylightingView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LightsOnMeasurementView):
					return new LightsOnMeasurementView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(LightsOffMeasurementView):
					return new LightsOffMeasurementView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(SwitchedDaylightingMeasurementView):
					return new SwitchedDaylightingMeasurementView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(AddChildLoadsView):
					return new AddChildLoadsView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				
				#region IR Preset
				// The IR preset view, tree and grid are separate requests; each reads its own
				// registry entry.
				case nameof(IRPresetView):
					return new IRPresetView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(IRPresetTreeView):
					return new IRPresetTreeView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(IRPresetGridView):
					return new IRPresetGridView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				#endregion IR Preset
				case nameof(LegacySupportPreferenceView):
					return new LegacySupportPreferenceView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// LoginView reads a model, but the OAuth dialog is built bare under an explicit
				// Main.Login qualification.
				case nameof(LoginView):
					return new LoginView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(OAuthLoginDialogView):
					return new Main.Login.OAuthLoginDialogView();
				// The product selection and account privacy views cast their registered objects to
				// IBusinessModelView.
				case nameof(ProductSelectionView):
					return new ProductSelectionView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(AccountPrivacySettingsView):
					return new AccountPrivacySettingsView((IBusinessModelView) RegisteredViews[viewType][viewName]);

				#region Project Color Selection
				// This is the only case in its region; it requires a BindingModelViewBase.
				case nameof(ProjectColorSelectionView):
					return new ProjectColorSelectionView((BindingModelViewBase) RegisteredViews[viewType][viewName]);
				#endregion

				// The circuit-selector preferences and third-party control selector take an
				// IBusinessModelView.
				case nameof(CircuitSelectorPanelPreferencesView):
					return new CircuitSelectorPanelPreferencesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ThirdPartyControlSelectorView):
					return new ThirdPartyControlSelectorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#region FloorCanvas  

				// The floor canvas panels and toolbars mostly cast to BindingModelViewBase. The
				// layers, tools and stamped-and-associated views below take IBusinessModelView
				// instead.
				case nameof(CanvasContentView):
					return new CanvasContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(FloorPlanLeftView):
					return new FloorPlanLeftView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(FloorPlanPalettesView):
					return new FloorPlanPalettesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaSearchBoxView):
					return new AreaSearchBoxView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(FloorPlanSelectionToolbarView):
					return new FloorPlanSelectionToolbarView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(FloorPlanDevicePanelContentView):
					return new FloorPlanDevicePanelContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(FloorPlanSmartLightsPanelContentView):
					return new FloorPlanSmartLightsPanelContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(FloorPlanNavigationToolbarView):
					return new FloorPlanNavigationToolbarView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(FloorPlanFixturePanelContentView):
					return new FloorPlanFixturePanelContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaTemplatePanelContentView):
					return new AreaTemplatePanelContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(FloorPlanShadePanelContentView):
					return new FloorPlanShadePanelContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(FloorPlanRiserPanelContentView):
					return new FloorPlanRiserPanelContentView((BindingModelViewBase) RegisteredViews[viewType][viewName]);
				case nameof(ShadeWithoutTemplatePanelView):
					return new ShadeWithoutTemplatePanelView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				// The validation popup and the canvas, palette and disclaimer notices are built
				// without models.
				case nameof(ShadeValidationDetailPopupView):
					return new ShadeValidationDetailPopupView(); 
				case nameof(CanvasWarningView):
					return new CanvasWarningView();
				case nameof(PalleteWarningView):
					return new PalleteWarningView();
				case nameof(DisclaimerView):
					return new DisclaimerView();
				
				// The layers panel casts to IBusinessModelView, unlike the BindingModelViewBase
				// panels above.
				case nameof(LayersPanelContentView):
					return new LayersPanelContentView((IBusinessModelView) RegisteredViews[viewType][viewName]);

				case nameof(ToolsPanelContentView):
					return new ToolsPanelContentView((IBusinessModelView) RegisteredViews[viewType][viewName]);

				// The fixture-stamped and area-stamped views need a BindingModelViewBase, but the
				// area-stamped-and-associated view below casts to IBusinessModelView.
				case nameof(NewFixtureStampedView):
					return new NewFixtureStampedView((BindingModelViewBase)RegisteredViews[viewType][viewName]);

				case nameof(NewAreaStampedView):
					return new NewAreaStampedView((BindingModelViewBase)RegisteredViews[viewType][viewName]);

				case nameof(NewAreaStampedAndAssociatedView):
					return new NewAreaStampedAndAssociatedView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				// Both property views cast to BindingModelViewBase. The area height popup after
				// them is built bare.
				case nameof(ThirdPartyDinRailPanelPropertiesView):
					return new ThirdPartyDinRailPanelPropertiesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(EmergencyLightingInterfacePropertiesView):
					return new EmergencyLightingInterfacePropertiesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);

				case nameof(AreaHeightPopupView):
					return new AreaHeightPopupView();
				#endregion

				#region Sensor
				// Four sensor views cast to IBusinessModelView; EditSensorModesView needs a
				// BindingModelViewBase.
				case nameof(AddSensorModeView):
					return new AddSensorModeView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(SensorProgrammingDetailView):
					return new SensorProgrammingDetailView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(SensorPresetAssignmentGridView):
					return new SensorPresetAssignmentGridView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(SensorAssignableObjectTreeView):
					return new SensorAssignableObjectTreeView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(EditSensorModesView):
					return new EditSensorModesView((BindingModelViewBase) RegisteredViews[viewType][viewName]);

				#endregion Sensor


				// This literal label reads and casts a model like its nameof neighbours.
				case "LicensesAndServicesView":
					return new LicensesAndServicesView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				// This case uses as instead of a cast. A registered object that is not an
				// IBusinessModelView reaches the constructor as null instead of throwing
				// InvalidCastException here.
				case nameof(AddAnnotationsView):
					return new AddAnnotationsView(RegisteredViews[viewType][viewName] as IBusinessModelView);

				// The registered object is passed without any cast, so this method does no type
				// check. The constructor receives whatever RegisteredViews stores for this type
				// and name.
				case nameof(EditFixturePopupView):
					return new EditFixturePopupView(RegisteredViews[viewType][viewName]);

				// The fixture schedule views from here on are built with parameterless
				// constructors and read nothing from the registry.
				case nameof(WhiteTuningMainFixtureScheduleView):
					return new WhiteTuningMainFixtureScheduleView();
				case nameof(CommercialDaliType8FixtureScheduleView):
					return new CommercialDaliType8FixtureScheduleView();
				case nameof(WhiteTuningFixtureScheduleView):
					return new WhiteTuningFixtureScheduleView();
				case nameof(LSIFixtureScheduleView):
					return new LSIFixtureScheduleView();
				case nameof(LimelightFixtureScheduleView):
					return new LimelightFixtureScheduleView();
				// Two labels share this constructor, so a request by either type name gets the
				// same schedule view. Neither path reads RegisteredViews.
				case "SmartLightsFixtureScheduleView":
				case nameof(BelridorLightsFixtureScheduleView):
					return new BelridorLightsFixtureScheduleView();
				case nameof(LegacyKNETFixtureScheduleView):
					return new LegacyKNETFixtureScheduleView();
				// The qualified nameof reduces to "ErrorMessagePopupView"; the constructor takes
				// the class from CommonWpfControls.
				case nameof(CommonWpfControls.ErrorMessagePopupView):
					return new CommonWpfControls.ErrorMessagePopupView();
				// The connection, zone, subsystem, warning and callout popups are built bare,
				// without any model.
				case nameof(ConnectionOptionsPopupView):
					return new ConnectionOptionsPopupView();
				case nameof(ConnectionConfirmationPopupView):
					return new ConnectionConfirmationPopupView();
				case nameof(ConnectionReOrderingConfirmationPopupView):
					return new ConnectionReOrderingConfirmationPopupView();
				case nameof(ZoneSelectionPopupView):
					return new ZoneSelectionPopupView();
				case nameof(SubsystemPopupView):
					return new SubsystemPopupView();
				case nameof(GenerateSOOForAreaTemplatePopupView):
					return new GenerateSOOForAreaTemplatePopupView();
				case nameof(AreaFunctionsWarningPopupView):
					return new AreaFunctionsWarningPopupView();
				case nameof(AssignDaylightRowPopupView):
					return new AssignDaylightRowPopupView();
				case nameof(ReferenceTextPopupView):
					return new ReferenceTextPopupView();
				case nameof(ShadeCallOutPopupView):
					return new ShadeCallOutPopupView();
				// The replace, edit-properties, selection and hospitality preference views each
				// require a BindingModelViewBase.
				case nameof(ReplaceCanvasChildItemView):
					return new ReplaceCanvasChildItemView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(EditPropertiesView):
					return new EditPropertiesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ResiEditPropertiesView):
					return new ResiEditPropertiesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(FloorCanvasSelectionView):
					return new FloorCanvasSelectionView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(HospitalityPreferencesView):
					return new HospitalityPreferencesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);


				#region Hyperion Visual Programming

				// The settings wizard and its facing, window, alignment, override, facade and
				// logging steps each read their own IBusinessModelView model.
				case nameof(HyperionSettingsWizardView):
					return new HyperionSettingsWizardView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(FacingDirectionView):
					return new FacingDirectionView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(WindowTypeView):
					return new WindowTypeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(ShadeAlignmentView):
					return new ShadeAlignmentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(OverrideSettingsView):
					return new OverrideSettingsView((IBusinessModelView)RegisteredViews[viewType][viewName]);			
				case nameof(FacadeCalculationView):
					return new FacadeCalculationView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SensorDataLoggingView):
					return new SensorDataLoggingView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region DeskumiProgramming
				// The GPD details, timeout and grid views are separate requests with separate
				// entries.
				case nameof(GPDDetailsView):
					return new GPDDetailsView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(GPDTimeoutView):
					return new GPDTimeoutView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				case nameof(GPDPresetAssignmentGridView):
					return new GPDPresetAssignmentGridView((IBusinessModelView) RegisteredViews[viewType][viewName]);
				#endregion
				
				#region NaturalShow Programming
				// The left, right, bottom and main views and the curve-guide popup each cast their
				// own registered object to IBusinessModelView.
				case nameof(NaturalShowLeftView):
					return new NaturalShowLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(NaturalShowRightView):
					return new NaturalShowRightView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(NaturalShowBottomView):
					return new NaturalShowBottomView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(NaturalShowMainView):
					return new NaturalShowMainView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(NaturalShowCurveGuideAssignPopup):
					return new NaturalShowCurveGuideAssignPopup((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion

				#region Curated Content Library

				// Both content library views need a BindingModelViewBase.
				case nameof(CuratedContentLibraryMainView):
					return new CuratedContentLibraryMainView((BindingModelViewBase)RegisteredViews[viewType][viewName]);

				case nameof(CuratedContentLibraryLeftView):
					return new CuratedContentLibraryLeftView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				#endregion Curated Content Library

				// This case sits outside any region; the cloud integration left navigation reads
				// an IBusinessModelView.
				case nameof(CloudIntegrationLeftNavigationView):
					return new CloudIntegrationLeftNavigationView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#region GPD Programming

				// This is the only case in its region; the GPD tree reads its own model.
				case nameof(GPDAssignableObjectsTreeView):
					return new GPDAssignableObjectsTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#endregion

				#region Cloud integration Programming

				// The cloud integration grid, tree and details views are resolved separately, each
				// from its own entry.
				case nameof(CloudIntegrationPresetAssignmentGridView):
					return new CloudIntegrationPresetAssignmentGridView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				case nameof(CloudIntegrationAssignableObjectsTreeView):
					return new CloudIntegrationAssignableObjectsTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				case nameof(CloudIntegrationDetailsView):
					return new CloudIntegrationDetailsView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				#endregion

				// The control-intent report, addressing detail, link-and-device selection and
				// upgrade progress views all cast to IBusinessModelView.
				case nameof(ControlIntentReportParametersView):
					return new ControlIntentReportParametersView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				case nameof(AdvanceBallastAddressingDetailView):
					return new AdvanceBallastAddressingDetailView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				case nameof(LinkAndDeviceTypeSelectionView):
					return new LinkAndDeviceTypeSelectionView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				case nameof(FirmwareUpgradeProgressView):
					return new FirmwareUpgradeProgressView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				// The replaced-ballast and edit-station or enclosure views cast to
				// BindingModelViewBase. The color picker and warning container after them are
				// built bare.
				case nameof(ReplacedUnaddressBallastView):
					return new ReplacedUnaddressBallastView((BindingModelViewBase)RegisteredViews[viewType][viewName]);

				case nameof(ReplacedAddressNewBallastView):
					return new ReplacedAddressNewBallastView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(EditControlStationPropertiesView):
					return new EditControlStationPropertiesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(EditEnclosurePropertiesView):
					return new EditEnclosurePropertiesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ColorPickerPopupView):
					return new ColorPickerPopupView();
				case nameof(AreaFunctionsWarningContainerView):
					return new AreaFunctionsWarningContainerView();
				#region Area Templates Report
				// The area template report pages cast to BindingModelViewBase, while the
				// loop-layout pages with similar roles take IBusinessModelView. Page kinds that
				// share a name pattern still have independent casts.
				case nameof(GraphicalAreaTemplatesParametersView):
					return new GraphicalAreaTemplatesParametersView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaTemplatesReportView):
					return new AreaTemplatesReportView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaTemplatesTitleBlockView):
					return new AreaTemplatesTitleBlockView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaTemplatesRCPView):
					return new AreaTemplatesRCPView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaTemplatesLegendView):
					return new AreaTemplatesLegendView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaTemplatesDSizeTitleBlockContentView):
					return new AreaTemplatesDSizeTitleBlockContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaTemplatesLetterSizeTitleBlockContentView):
					return new AreaTemplatesLetterSizeTitleBlockContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaTemplatesLetterSizeGeneralNotesContentView):
					return new AreaTemplatesLetterSizeGeneralNotesContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(AreaTemplatesLetterSizeFloorPlanContentView):
					return new AreaTemplatesLetterSizeFloorPlanContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);

				#endregion
				// The custom-device and shade property edits need a BindingModelViewBase. The
				// fixture-assumptions and shared-scenes views cast to IBusinessModelView.
				case nameof(EditCustomDevicePropertiesView):
					return new EditCustomDevicePropertiesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);

				case nameof(FixtureAssumptionsReportParametersView):
					return new FixtureAssumptionsReportParametersView((IBusinessModelView)RegisteredViews[viewType][viewName]);

				case nameof(QuantumDefineSharedScenesView):
					return new QuantumDefineSharedScenesView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(EditShadePropertiesView):
					return new EditShadePropertiesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				// The BACnet conversion and zone properties views both require a
				// BindingModelViewBase.
				case nameof(FlexibleBacnetConversionView):
					return new FlexibleBacnetConversionView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ZonePropertiesView):
					return new ZonePropertiesView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				#region Shade Drive Layout
				// Every shade drive layout page casts to BindingModelViewBase, each reading the
				// model registered under its own type and name.
				case nameof(ShadeDriveLayoutReportView):
					return new ShadeDriveLayoutReportView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ShadeDriveLayoutLegendView):
					return new ShadeDriveLayoutLegendView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ShadeDriveLayoutLetterSizeGeneralNotesContentView):
					return new ShadeDriveLayoutLetterSizeGeneralNotesContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ShadeDriveLayoutRCPView):
					return new ShadeDriveLayoutRCPView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ShadeDriveLayoutTitleBlockView):
					return new ShadeDriveLayoutTitleBlockView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ShadeDriveLayoutParametersView):
					return new ShadeDriveLayoutParametersView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ShadeDriveLayoutLetterSizeTitleBlockContentView):
					return new ShadeDriveLayoutLetterSizeTitleBlockContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ShadeDriveLayoutDSizeTitleBlockContentView):
					return new ShadeDriveLayoutDSizeTitleBlockContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ShadeDriveLayoutLetterSizeFloorPlanContentView):
					return new ShadeDriveLayoutLetterSizeFloorPlanContentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				#endregion Shade Drive Layout
				// The panel-width popup and the validation messages view are built bare, without
				// any model.
				case nameof(ShadeFabricPanelWidthPopupView):
					return new ShadeFabricPanelWidthPopupView();

				case nameof(ShadeValidationMessagesView):
					return new ShadeValidationMessagesView();

				#region Popup
				// This is the only case in its region and needs no model.
				case nameof(PasteOptionsView):
					return new PasteOptionsView();
				
				#endregion
				// The validation popup is built bare. The RFI, based-on-document and RFI area tree
				// views read IBusinessModelView models.
				case nameof(ShadeFixtureValidationPopupView):
					return new ShadeFixtureValidationPopupView();
				case nameof(RFIView):
					return new RFIView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(BasedOnDocumentView):
					return new BasedOnDocumentView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(RFIAreaTreeView):
					return new RFIAreaTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// The RFI popup itself needs no model, but its container casts a registered object
				// to IBusinessModelView.
				case nameof(RFIPopupView):
					return new RFIPopupView();
				case nameof(RFIPopupContainerView):
					return new RFIPopupContainerView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DevicePropertiesPopupView):
					return new DevicePropertiesPopupView();

				#region Athena Migration
				// The migration wizard and its import, validate and main steps each need their own
				// registry entry.
				case nameof(AthenaMigrationWizardView):
					return new AthenaMigrationWizardView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(AthenaMigrationImportProjectView):
					return new AthenaMigrationImportProjectView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(AthenaMigrationValidateProjectView):
					return new AthenaMigrationValidateProjectView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(AthenaMigrationView):
					return new AthenaMigrationView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion
				#region AsBuilt Configuration Wizard
				// The as-built wizard and its load, merge and map steps are separate requests,
				// each with its own IBusinessModelView cast.
				case nameof(AsBuiltWizardView):
					return new AsBuiltWizardView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(AsBuiltLoadFileView):
					return new AsBuiltLoadFileView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(AsBuiltMergeProjectView):
					return new AsBuiltMergeProjectView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(AsBuiltMapFloorView):
					return new AsBuiltMapFloorView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				#endregion
				// The warning, cable, privacy, delete-confirmation, swatches and guide views are
				// built bare, without any model.
				case nameof(WarningPopupView):
					return new WarningPopupView();
				case nameof(EditOblaniaCablePopupView):
					return new EditOblaniaCablePopupView();
				case nameof(PrivacyNoticeView):
					return new PrivacyNoticeView();
				case nameof(DeleteModuleConfirmationPopupView):
					return new DeleteModuleConfirmationPopupView();
				case nameof(ColorSwatchesView):
					return new ColorSwatchesView();
				case nameof(CertificateGuideView):
					return new CertificateGuideView();
				case nameof(ProcessorMountingGuideView):
					return new ProcessorMountingGuideView();
					#region PoE Connection Report Parameters View
				// The label is unqualified while the constructor names the Reports namespace. Both
				// give the simple name "PoEConnectionReportParametersView".
				case nameof(PoEConnectionReportParametersView):
						return new Reports.PoEConnectionReportParametersView((IBusinessModelView)RegisteredViews[viewType][viewName]);
			#endregion
				// The post-activation settings view reads a model. The link summary and
				// not-responding views are built bare.
				case nameof(ApplyPostActivationSettingsView):
					return new ApplyPostActivationSettingsView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DeviceLinkSummaryView):
					return new DeviceLinkSummaryView();
				case nameof(ProcessorNotRespondingView):
					return new ProcessorNotRespondingView();
				// The phase-control helper casts to IBusinessModelView; the two sensor settings
				// views need a BindingModelViewBase.
				case nameof(PhaseControlHelperView):
					return new PhaseControlHelperView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(SensorSettingsPopupView):
					return new SensorSettingsPopupView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(SensorSettingsDetailsView):
					return new SensorSettingsDetailsView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				// The sensitivity popup and action-trigger info are built bare, while the
				// notification and acknowledgment views cast to BindingModelViewBase.
				case nameof(InFixtureSensorSensitivityPopupView):
					return new InFixtureSensorSensitivityPopupView();
				case "NotificationView":
					return new NotificationView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(ActionTriggerInfoView):
					return new ActionTriggerInfoView();
				case nameof(UserAcknowlegmentView):
					return new UserAcknowlegmentView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				// The exception-cache view and the Main-qualified workflow selection view both
				// need a BindingModelViewBase.
				case nameof(LastSessionExceptionCacheView):
					return new LastSessionExceptionCacheView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(Main.WorkflowSelectionView):
					return new Main.WorkflowSelectionView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(DayNightModeSettingsView):
					return new DayNightModeSettingsView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				// nameof drops qualifiers, so these labels are "WeatherProgrammingMainView" and
				// "WeatherProgrammingDetailView". The constructors pin each class to its
				// namespace.
				case nameof(WeatherProgrammingMainView):
					return new Programming.WeatherProgrammingMainView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(WeatherProgrammingDetailView):
					return new Programming.WeatherProgramming.WeatherProgrammingDetailView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				// The target-specific grids above keep their own labels. Only a type whose simple
				// name is exactly PresetAssignmentGridView reaches this common grid.
				case nameof(PresetAssignmentGridView):
					return new Common.PresetAssignmentGridView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				// The baud-rate view casts to BindingModelViewBase, while the door programming
				// views take IBusinessModelView.
				case nameof(Design.BaudRateSettingView):
					return new Design.BaudRateSettingView((BindingModelViewBase)RegisteredViews[viewType][viewName]);
				case nameof(DoorProgrammingLeftView):
					return new DoorProgrammingLeftView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DoorProgrammingRightView):
					return new DoorProgrammingRightView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				case nameof(DoorProgrammingAssignableObjectTreeView):
					return new DoorProgrammingAssignableObjectTreeView((IBusinessModelView)RegisteredViews[viewType][viewName]);
				// Any simple name with no case returns null without reading RegisteredViews, even
				// when a model is registered for that type. Callers must handle null; viewName
				// plays no part in reaching this branch.
				default:
					return null;
			}
		}
	}
}
