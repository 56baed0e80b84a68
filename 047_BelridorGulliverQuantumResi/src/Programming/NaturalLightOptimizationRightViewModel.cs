/*
 * Drives natural light programming for the selected tree node: for an area or a shade group it
 * reads and writes the facing direction (facade), the NLO show, and the fade fighter, view and
 * privacy values. Those values are stored as preset assignments on presets taken from the area's
 * NaturalLightOptimizer facade programming. SelectedFadeFighterPreset, SelectedViewPreset and
 * SelectedPrivacyPreset are shared state: ReInitailizeSelectedValues or the GetNew... helpers set
 * them from a shade's facade before any add, remove, move or parameter update uses them, so that
 * lookup has to come first. Area operations fan out to each NLO shade in the area and reload those
 * presets for each shade before acting on it. Every change ends by raising property changes and
 * publishing UI events so that the tree and panels re-read their state.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	/// <summary>
	/// The selected tree node (base.SelectedNode) decides whether the getters and setters act on
	/// one shade group or on every NLO shade of an area.
	/// </summary>
	[BelridorLogging]
	public class NaturalLightOptimizationRightViewModel : AssignableObjectTreeViewModel
	{
		/// <summary>
		/// Filled lazily by FillTimeTypes on the first read of TimeTypes and kept for the life of
		/// the view model.
		/// </summary>
		private ObservableCollection<BelridorTime> timeTypes;

		/// <summary>
		/// The privacy stage preset for the current shade's facade. ReInitailizeSelectedValues,
		/// GetNewPrivacyPresetAssignmentForAssignableObject and the move helpers overwrite it, and
		/// it is read whenever privacy values are got, set or removed.
		/// </summary>
		private PresetModelView selectedPrivacyPreset;

		/// <summary>
		/// The fade fighter stage preset for the current shade's facade. Its Id is how the
		/// add/remove paths tell whether a shade already has NLO programming, and
		/// UpdatePresetAssignmentForSelectedPresetinNLO runs its final refresh only when this is
		/// non-null.
		/// </summary>
		private PresetModelView selectedFadeFighterPreset;

		/// <summary>
		/// The view stage preset for the current shade's facade. Default view and privacy values
		/// are written only when this is non-null.
		/// </summary>
		private PresetModelView selectedViewPreset;

		/// <summary>
		/// Built once in the constructor with display value 0 and the Open label. Default checks
		/// compare only its DisplayValue.
		/// </summary>
		private readonly ParameterValueDisplayObject defaultvaluesforView;

		/// <summary>
		/// Built once in the constructor with display value 30 and the privacy label. It is paired
		/// with defaultvaluesforView in every default check and every default write.
		/// </summary>
		private readonly ParameterValueDisplayObject defaultvaluesforPrivacy;

		/// <summary>
		/// Cache behind ExtendedNaturalLightOptimizerShows. It is reset to null when the domain
		/// show collection changes or a show-updated event arrives, so the next read rebuilds it.
		/// </summary>
		private ObservableCollection<ExtendedNaturalLightOptimizerShowModelView> extendedNLOShows;

		/// <summary>
		/// Non-null only while the ExtendedNLOShowAssignedTo setter runs. While it is set, the add
		/// paths do not give the first real show to a shade that has none.
		/// </summary>
		private ExtendedNaturalLightOptimizerShowModelView extendedNloShowModelView;

		/// <summary>
		/// Starts true, so the panel treats view and privacy as defaults until
		/// ReInitailizeSelectedValues compares the actual values.
		/// </summary>
		private bool isUseDefaultValuesForViewAndPrivacy = true;

		public bool IsUseDefaultValuesForViewAndPrivacy
		{
			get
			{
				return isUseDefaultValuesForViewAndPrivacy;
			}
			set
			{
				isUseDefaultValuesForViewAndPrivacy = value;
				// Setting true while a view preset is selected writes the defaults (view 0,
				// privacy 30) into the selected node's shade group. Setting false only stores the
				// flag and changes no assignment.
				if (isUseDefaultValuesForViewAndPrivacy && SelectedViewPreset != null)
				{
					// Resolved from the currently selected tree node, not from any shade passed
					// through other methods.
					ShadeGroupModelView shadeGroupModelView = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode) as ShadeGroupModelView;
					SetDefaultValuesForViewAndPrivacy(shadeGroupModelView);
				}
				OnPropertyChanged("IsUseDefaultValuesForViewAndPrivacy");
			}
		}

		/// <summary>
		/// The preset setters raise no property change, so bound parameter values refresh only when
		/// the methods below raise SelectedFadeFighterParameter and the others explicitly.
		/// </summary>
		public PresetModelView SelectedFadeFighterPreset
		{
			get
			{
				return selectedFadeFighterPreset;
			}
			set
			{
				selectedFadeFighterPreset = value;
			}
		}

		public PresetModelView SelectedViewPreset
		{
			get
			{
				return selectedViewPreset;
			}
			set
			{
				selectedViewPreset = value;
			}
		}

		public PresetModelView SelectedPrivacyPreset
		{
			get
			{
				return selectedPrivacyPreset;
			}
			set
			{
				selectedPrivacyPreset = value;
			}
		}

		/// <summary>
		/// Finds the NLO model view for a shade's area. The shade's parent must be an AreaModelView
		/// and the manager is asked without the createNewNLO flag. Null comes back when the area
		/// has no NLO, which is why CreateNLO and CreateNLOForArea run before the add paths.
		/// </summary>
		public NaturalLightOptimizerModelView GetNaturalLightOptimizerModelView(ShadeGroupModelView shadeGroup)
		{
			AreaModelView areaModelView = shadeGroup.ParentModelView as AreaModelView;
			NaturalLightOptimizer naturalLightOptimizer = Singleton<NaturalLightOptimizerManager>.Instance.GetNaturalLightOptimizer(areaModelView.Area);
			if (naturalLightOptimizer == null)
			{
				return null;
			}
			return ModelViewCache.GetModelView<NaturalLightOptimizerModelView>(naturalLightOptimizer);
		}

		/// <summary>
		/// Holds one entry per show in the domain collection, in collection order, then one extra
		/// entry built from the localized None string. Getters map a shade that has programming but
		/// no show to whichever entry has a null NLOShowModelView.
		/// </summary>
		public ObservableCollection<ExtendedNaturalLightOptimizerShowModelView> ExtendedNaturalLightOptimizerShows
		{
			get
			{
				if (extendedNLOShows == null)
				{
					extendedNLOShows = new ObservableCollection<ExtendedNaturalLightOptimizerShowModelView>();
					ProjectModelView.GetInstance.DomainModelView.NaturalLightOptimizerShowModelViewCollection.ForEach(delegate (NaturalLightOptimizerShowModelView naturalLightOptimizerShowModelView)
					{
						extendedNLOShows.Add(new ExtendedNaturalLightOptimizerShowModelView(naturalLightOptimizerShowModelView));
					});
					// Always appended, so the list has at least one entry even when the project
					// has no shows.
					extendedNLOShows.Add(new ExtendedNaturalLightOptimizerShowModelView(ViewModelBase.languageManager.GetString(I18NStringKey.UI_None)));
				}
				return extendedNLOShows;
			}
		}

		/// <summary>
		/// Grouped clock time types for the start and end pickers, built on first read.
		/// </summary>
		public ICollection<BelridorTime> TimeTypes
		{
			get
			{
				if (timeTypes == null)
				{
					FillTimeTypes();
				}
				return timeTypes;
			}
		}

		/// <summary>
		/// These commands are created in ConfigureCommands; each wraps a private handler that takes
		/// an untyped parameter.
		/// </summary>
		public ICommand ExpandAllShadeCommand { get; private set; }

		public ICommand CollapseAllShadeCommand { get; private set; }

		public ICommand SelectedEndTimeTypeChangedCommand { get; private set; }

		public ICommand SelectedStartTimeTypeChangedCommand { get; private set; }

		public ICommand ToggleWeatherCommand { get; private set; }

		/// <summary>
		/// Only builds the two default parameter objects. Commands, event subscriptions and time
		/// events are set up in ConfigureCommands, ConfigureEventSubscriptions and Initialize, not
		/// here.
		/// </summary>
		public NaturalLightOptimizationRightViewModel()
		{
			// Both defaults use AssignmentCommandType.Open. Elsewhere only their display values (0
			// for view, 30 for privacy) are compared.
			defaultvaluesforView = new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UI_Open), 0, AssignmentCommandType.Open);
			defaultvaluesforPrivacy = new ParameterValueDisplayObject(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UI_NLO_ShadePrivacy), 30, AssignmentCommandType.Open);
		}

		/// <summary>
		/// Expects a two-item List&lt;object&gt; holding [AreaModelView, bool]. Any other shape, a
		/// non-area first item or a non-bool second item is ignored without a message. Example:
		/// [leaf area, true] calls ToggleWeather(true) on that area's NLO; [parent area, false]
		/// turns weather off on every child leaf area that has an NLO assigned.
		/// </summary>
		private void ToggleWeather(object obj)
		{
			if (!(obj is List<object> list) || list.Count != 2)
			{
				return;
			}
			AreaModelView areaModelView = list[0] as AreaModelView;
			if (areaModelView == null)
			{
				return;
			}
			object obj2 = list[1];
			if (!(obj2 is bool))
			{
				return;
			}
			bool weatherStateEnabled = (bool)obj2;
			// A parent area is handled through its child leaf areas, and only those with
			// HasAssignedNLO are touched.
			if (areaModelView.IsLeaf)
			{
				areaModelView.NaturalLightOptimizer.ToggleWeather(weatherStateEnabled);
			}
			else
			{
				foreach (NaturalLightOptimizerModelView item in from a in areaModelView.ChildLeafAreaModelViewList
				where a.HasAssignedNLO
				select a.NaturalLightOptimizer)
				{
					item.ToggleWeather(weatherStateEnabled);
				}
			}
			// Raised on both branches so that shade lists bound to the programmed collection
			// re-read it.
			RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
		}

		private void ToggleExpandAllShadeState(object args)
		{
			ToggleTreeState(expandTree: true);
		}

		private void ToggleCollapseAllShadeState(object args)
		{
			ToggleTreeState(expandTree: false);
		}

		/// <summary>
		/// Always starts from the currently selected root area, whichever node is selected.
		/// </summary>
		private void ToggleTreeState(bool expandTree)
		{
			ToggleAreaState(expandTree, ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView);
		}

		/// <summary>
		/// Recursive walk over the area tree. It sets this area's expansion for this UI context and
		/// then descends into every child area, so the whole subtree ends in the same state.
		/// </summary>
		private void ToggleAreaState(bool newState, AreaModelView area)
		{
			area.IsExpanded[base.UIContext] = newState;
			// In zone mode, leaf areas also set their HVAC zones to the same expansion state.
			if (SelectedAssignObjectType == AssignObjectType.Zone && area.IsLeaf)
			{
				area.DescendantAllHvacZones.ForEach(delegate (ZoneModelView zone)
				{
					zone.IsExpanded[base.UIContext] = newState;
				});
			}
			foreach (AreaModelView item in (IEnumerable<AreaModelView>)area.AreaModelViewCollection)
			{
				ToggleAreaState(newState, item);
			}
		}

		/// <summary>
		/// The parameter is cast directly to BelridorTime. The new type is stored on the shared
		/// NaturalLightOptimizerSettingManager singleton, so every user of that manager sees it,
		/// and then EndTimeHours is raised so bound hour fields re-read.
		/// </summary>
		private void SelectedEndTimeTypeChanged(object parameter)
		{
			BelridorTime belridorTime = (BelridorTime)parameter;
			NaturalLightOptimizerSettingManager.EndTimeClockEventTimeType = belridorTime;
			RaisePropertyChangedEvent("EndTimeHours");
		}

		/// <summary>
		/// Same as SelectedEndTimeTypeChanged, for the start time; it raises StartTimeHours.
		/// </summary>
		private void SelectedStartTimeTypeChanged(object parameter)
		{
			BelridorTime belridorTime = (BelridorTime)parameter;
			NaturalLightOptimizerSettingManager.StartTimeClockEventTimeType = belridorTime;
			RaisePropertyChangedEvent("StartTimeHours");
		}

		/// <summary>
		/// The null guard keeps the first list, so GetGroupedTimeTypes runs at most once per
		/// instance.
		/// </summary>
		private void FillTimeTypes()
		{
			if (timeTypes == null)
			{
				timeTypes = TimeSettingCommonFunctions.GetGroupedTimeTypes();
			}
		}

		/// <summary>
		/// On edit, only a shade group node refreshes the selected presets; area and other nodes
		/// leave them as they were.
		/// </summary>
		protected override void ReInitailizeValuesOnEditCommand()
		{
			AssignableObjectModelViewBase assignableObjectForSelectedNode = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode);
			if (assignableObjectForSelectedNode.ObjectType == ObjectType.ShadeGroup)
			{
				ShadeGroupModelView shadeGroupModelView = assignableObjectForSelectedNode as ShadeGroupModelView;
				ReInitailizeSelectedValues(shadeGroupModelView);
			}
		}

		/// <summary>
		/// Reloads the three selected presets from the shade's area NLO. It finds the facade
		/// programming entry whose AssociatedFacade Id equals the shade's facade Id and takes the
		/// first preset of each stage. If the shade has no facade, the area has no NLO, or no entry
		/// matches, the previously selected presets stay as they were. It then recomputes
		/// IsUseDefaultValuesForViewAndPrivacy for the selected node.
		/// </summary>
		private void ReInitailizeSelectedValues(ShadeGroupModelView shadeGroupModelView)
		{
			NaturalLightOptimizerModelView naturalLightOptimizerModelView = GetNaturalLightOptimizerModelView(shadeGroupModelView);
			// Both the facade and the NLO are needed, because the match is made by facade Id
			// within that NLO's programming list.
			if (shadeGroupModelView != null && shadeGroupModelView.FacadeAssignedTo != null && naturalLightOptimizerModelView != null)
			{
				// The same facade lookup is repeated for each stage. A stage's preset is replaced
				// only when that stage exists, so a missing stage keeps the older selection.
				NaturalLightOptimizerStage fadeFighterStage = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == shadeGroupModelView.FacadeAssignedTo.Id)?.FadeFighterStage;
				if (fadeFighterStage != null)
				{
					Preset domainObject = fadeFighterStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
					SelectedFadeFighterPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject);
				}
				NaturalLightOptimizerStage privacyStage = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == shadeGroupModelView.FacadeAssignedTo.Id)?.PrivacyStage;
				if (privacyStage != null)
				{
					Preset domainObject2 = privacyStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
					SelectedPrivacyPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject2);
				}
				NaturalLightOptimizerStage viewStage = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == shadeGroupModelView.FacadeAssignedTo.Id)?.ViewStage;
				if (viewStage != null)
				{
					Preset domainObject3 = viewStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
					SelectedViewPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject3);
				}
			}
			// The default check uses the selected node, which in area loops is the area rather
			// than the shade passed in. The flag is therefore recomputed only when a shade group
			// node is selected.
			AssignableObjectModelViewBase assignableObjectForSelectedNode = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode);
			if (assignableObjectForSelectedNode.ObjectType == ObjectType.ShadeGroup)
			{
				// Assigning true goes through the property setter, which writes the default view
				// and privacy values back to the selected shade when a view preset is selected.
				IsUseDefaultValuesForViewAndPrivacy = IsSelectedViewPrivacyParametersHaveDefaultValues(assignableObjectForSelectedNode as ShadeGroupModelView);
			}
			RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
		}

		/// <summary>
		/// True only when both the view and privacy display values equal the defaults, and the
		/// privacy check runs only after the view check passes. Example: view 0 and privacy 30
		/// gives true, and view 0 with privacy 25 gives false. With no view assignment the display
		/// value is null, and its HasValue differs from the default's, so the result is false.
		/// </summary>
		private bool IsSelectedViewPrivacyParametersHaveDefaultValues(ShadeGroupModelView shadeGroupModelView)
		{
			ParameterValueDisplayObject selectedViewParameter = GetSelectedViewParameter(shadeGroupModelView);
			int? displayValue = selectedViewParameter?.DisplayValue;
			int? num = defaultvaluesforView?.DisplayValue;
			// Lifted equality spelled out: values and HasValue must both match, so null matches
			// only null.
			if (displayValue.GetValueOrDefault() == num.GetValueOrDefault() && displayValue.HasValue == num.HasValue)
			{
				ParameterValueDisplayObject selectedPrivacyParameter = GetSelectedPrivacyParameter(shadeGroupModelView);
				displayValue = selectedPrivacyParameter?.DisplayValue;
				num = defaultvaluesforPrivacy?.DisplayValue;
				return displayValue.GetValueOrDefault() == num.GetValueOrDefault() && displayValue.HasValue == num.HasValue;
			}
			return false;
		}

		/// <summary>
		/// FacadeAssignedTo is always refreshed on this view model and on the object. The full
		/// refresh (mode, calculator commit, the three parameters, the programmed list and the show
		/// event) runs only when an add or remove took place.
		/// </summary>
		private void RaiseProgrammingPropertyChanged(AssignableObjectModelViewBase assignableObjectModelView, bool isAddRemoveSuccessful)
		{
			if (isAddRemoveSuccessful)
			{
				RaisePropertyChangedEvent("Mode");
				// Commits the AssignableObjectValueCalculator batch opened with Begin in
				// AddRemovePresetAssignment. In an area operation this runs once for each shade
				// that succeeded.
				Singleton<AssignableObjectValueCalculator>.Instance.Commit();
				RaisePropertyChangedEvent("SelectedFadeFighterParameter");
				RaisePropertyChangedEvent("SelectedPrivacyParameter");
				RaisePropertyChangedEvent("SelectedViewParameter");
				RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
				RaiseNLOEvent();
			}
			RaisePropertyChangedEvent("FacadeAssignedTo");
			assignableObjectModelView.OnPropertyChanged("FacadeAssignedTo");
			assignableObjectModelView?.OnPropertyChanged("HasNLOProgramming");
		}

		/// <summary>
		/// Entry point for the add/remove command on a tree node. It opens a calculator batch,
		/// makes sure NLOs exist for the affected area or areas, and then toggles programming for
		/// the area or shade group. Other object types only get the ExtendedNLOShowAssignedTo
		/// refresh. A PreValidationException is shown as an error dialog; any other exception
		/// propagates.
		/// </summary>
		protected override void AddRemovePresetAssignment(object parameter)
		{
			try
			{
				AssignableObjectModelViewBase assignableObjectForSelectedNode = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(parameter);
				Singleton<AssignableObjectValueCalculator>.Instance.Begin();
				switch (assignableObjectForSelectedNode.ObjectType)
				{
					case ObjectType.Area:
						{
							AreaModelView areaModelView = assignableObjectForSelectedNode as AreaModelView;
							// NLOs must exist before the toggle, because the preset lookups go
							// through GetNaturalLightOptimizerModelView, which returns null for an
							// area without one.
							CreateNLOForArea(areaModelView);
							AddRemovePresetAssignmentForAssignableObject(areaModelView);
							break;
						}
					case ObjectType.ShadeGroup:
						{
							ShadeGroupModelView shadeGroupModel = assignableObjectForSelectedNode as ShadeGroupModelView;
							CreateNLO(shadeGroupModel);
							AddRemovePresetAssignmentForAssignableObject(shadeGroupModel);
							break;
						}
				}
				RaisePropertyChangedEvent("ExtendedNLOShowAssignedTo");
			}
			catch (PreValidationException ex)
			{
				MessageDialogService.ShowError(ex.Message);
			}
		}

		/// <summary>
		/// Per-shade step of an area toggle. When the whole area was already fully programmed,
		/// every shade is removed. Otherwise only shades without programming are added and
		/// programmed ones are left alone, so one area click never removes some shades while adding
		/// others.
		/// </summary>
		public void AddRemovePresetAssignmentForAssignableObjectInArea(bool areAllNLOShadesAssigned, ShadeGroupModelView shadeGroup)
		{
			if (areAllNLOShadesAssigned)
			{
				RemovePresetAssignmentForAssignableObjectInArea(shadeGroup);
			}
			else if (!shadeGroup.HasNLOProgramming)
			{
				AddPresetAssignmentForAssignableObjectInArea(shadeGroup);
			}
		}

		/// <summary>
		/// Adds NLO programming to one shade during an area toggle. There is no facade check here;
		/// it relies on the facade check the area caller made before the loop.
		/// </summary>
		private void AddPresetAssignmentForAssignableObjectInArea(ShadeGroupModelView assignableObjectModelView)
		{
			bool isAddRemoveSuccessful = false;
			// Published before the change; remove uses the same communication type as add.
			UICommunicationEventArgs data = new UICommunicationEventArgs(base.UIContext, QuantumResiUICommunicationType.AddPresetAssignmentForAssignableObject);
			EventMessenger.PublishUICommunicationEvent(data);
			if (assignableObjectModelView != null)
			{
				// A shade with no show gets the first real show in
				// ExtendedNaturalLightOptimizerShows, unless a show is being chosen explicitly.
				// When no real show exists, the shade keeps none and gets the non-show default
				// assignments.
				if (extendedNloShowModelView == null && assignableObjectModelView.NaturalLightOptimizerShowMV == null && ExtendedNaturalLightOptimizerShows.Any((ExtendedNaturalLightOptimizerShowModelView naturalLightOptimizerShows) => naturalLightOptimizerShows.NLOShowModelView != null))
				{
					NaturalLightOptimizerShowModelView nLOShowModelView = ExtendedNaturalLightOptimizerShows.First((ExtendedNaturalLightOptimizerShowModelView naturalLightOptimizerShows) => naturalLightOptimizerShows.NLOShowModelView != null).NLOShowModelView;
					assignableObjectModelView.AssignShadeGrouptoNLOShow(nLOShowModelView);
					if (nLOShowModelView != null)
					{
						QuantumResiUtilities.LogNLOShowAppCenterEvent(nLOShowModelView, assignableObjectModelView.ShadeType.GetControlTypeForProcessor(assignableObjectModelView.ControlType));
					}
				}
				// Creates the fade fighter, view and privacy assignments. This also leaves the
				// three selected presets pointing at this shade's facade stages.
				AssociatePresetAssignmentWithAssignableObject(assignableObjectModelView);
				isAddRemoveSuccessful = true;
			}
			RaiseProgrammingPropertyChanged(assignableObjectModelView, isAddRemoveSuccessful);
		}

		/// <summary>
		/// Removes programming from one shade during an area toggle. A shade with no assignment to
		/// the currently selected fade fighter preset is left untouched, but it still counts as
		/// successful and triggers the full refresh.
		/// </summary>
		private void RemovePresetAssignmentForAssignableObjectInArea(ShadeGroupModelView assignableObjectModelView)
		{
			bool isAddRemoveSuccessful = false;
			UICommunicationEventArgs data = new UICommunicationEventArgs(base.UIContext, QuantumResiUICommunicationType.AddPresetAssignmentForAssignableObject);
			EventMessenger.PublishUICommunicationEvent(data);
			if (assignableObjectModelView != null)
			{
				// An assignment to the selected fade fighter preset is the test for existing
				// programming, which is why the caller runs ReInitailizeSelectedValues for the
				// shade first.
				if (assignableObjectModelView.AssociatedPresetAssignments?.FirstOrDefault((PresetAssignmentModelView presetAss) => presetAss.PresetModelView.Id == SelectedFadeFighterPreset?.Id) != null)
				{
					RemoveNLOPresetAssignments(assignableObjectModelView);
					assignableObjectModelView.UnAssignShadeGroupFromNLOShow();
				}
				isAddRemoveSuccessful = true;
			}
			RaiseProgrammingPropertyChanged(assignableObjectModelView, isAddRemoveSuccessful);
		}

		/// <summary>
		/// True when the number of programmed descendant shades equals the size of
		/// DescendantShadeGroupsVenetianandSawDust. Example: 3 of 3 programmed gives true (remove
		/// all), and 2 of 3 gives false (add the missing one). A null area makes both sides null,
		/// which also compares equal.
		/// </summary>
		private bool AreAllNLOShadesAssigned(AreaModelView areaModelView)
		{
			int? num = areaModelView?.DescendantActiveNLOProgrammedShadeGroupCount;
			int? num2 = areaModelView?.DescendantShadeGroupsVenetianandSawDust.Count;
			return num.GetValueOrDefault() == num2.GetValueOrDefault() && num.HasValue == num2.HasValue;
		}

		/// <summary>
		/// Makes sure the shade's area has an NLO, and returns without action when the shade is
		/// null or its parent is not an area. The manager's result is discarded; the call is made
		/// only for its createNewNLO effect.
		/// </summary>
		private void CreateNLO(ShadeGroupModelView shadeGroupModel)
		{
			if (!(shadeGroupModel?.ParentModelView is AreaModelView areaModel))
			{
				return;
			}
			Singleton<NaturalLightOptimizerManager>.Instance.GetNaturalLightOptimizer(areaModel?.Area, createIfNotExists: true);
		}

		/// <summary>
		/// A leaf area gets its own NLO. A parent area asks for one on each non-instance child leaf
		/// area that holds at least one shade from
		/// DescendantShadeGroupsCollectionForVenetianandSawDust, so leaves without such shades get
		/// none.
		/// </summary>
		private void CreateNLOForArea(AreaModelView areaModelView)
		{
			if (areaModelView.IsLeaf)
			{
				Singleton<NaturalLightOptimizerManager>.Instance.GetNaturalLightOptimizer(areaModelView?.Area, createIfNotExists: true);
				return;
			}
			foreach (AreaModelView item in (from area in areaModelView.ChildLeafAreaModelViewList
			where !area.IsInstanceArea
			select area).ToList())
			{
				if (item.DescendantShadeGroupsCollectionForVenetianandSawDust.Any())
				{
					Singleton<NaturalLightOptimizerManager>.Instance.GetNaturalLightOptimizer(item?.Area, createIfNotExists: true);
				}
			}
		}

		/// <summary>
		/// Area toggle. If any NLO shade has no facing direction, it refuses and shows a dialog
		/// listing every such shade's path. Otherwise it decides once, before changing anything,
		/// whether the area is fully programmed, and applies that one decision to every shade.
		/// Deciding inside the loop would switch from add to remove partway through, once the last
		/// missing shade was added.
		/// </summary>
		private void AddRemovePresetAssignmentForAssignableObject(AreaModelView areaModelView)
		{
			List<ShadeGroupModelView> list = AreAllNLOShadeDirectionsAssigned(areaModelView);
			if (list.Any())
			{
				string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UI_NLO_ShadeFacingDirectionNotAssigned);
				list.ForEach(delegate (ShadeGroupModelView facadeDirection)
				{
					// Each shade without a facing direction adds a new line with its path under
					// the localized heading.
					message += $"{Environment.NewLine}{facadeDirection.FullPathWithoutAreaWithAngleSeparator}";
				});
				MessageDialogService.ShowDialogBoxOnActiveWindow(message, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UI_NLO_ErrorAssigningNLOPresetSelected), CustomDialogButtons.OK, CustomDialogIcons.Warning);
				return;
			}
			UICommunicationEventArgs data = new UICommunicationEventArgs(base.UIContext, QuantumResiUICommunicationType.AddPresetAssignmentForAssignableObjectInArea);
			EventMessenger.PublishUICommunicationEvent(data);
			bool areAllNLOShadesAssigned = AreAllNLOShadesAssigned(areaModelView);
			if (areaModelView == null)
			{
				return;
			}
			// Parent areas walk their non-instance child leaf areas; a leaf area walks its own
			// descendant shades.
			if (!areaModelView.IsLeaf)
			{
				foreach (ShadeGroupModelView item in from area in areaModelView.ChildLeafAreaModelViewList
				where !area.IsInstanceArea
				select area into a
				from g in a.DescendantShadeGroupsCollectionForVenetianandSawDust
				select g)
				{
					// Reloads the selected presets from this shade's facade before the toggle,
					// because the add and remove steps read and match those shared presets.
					ReInitailizeSelectedValues(item);
					AddRemovePresetAssignmentForAssignableObjectInArea(areAllNLOShadesAssigned, item);
				}
				return;
			}
			foreach (ShadeGroupModelView descendantShadeGroupsCollectionForVenetianandSaw in areaModelView.DescendantShadeGroupsCollectionForVenetianandSawDust)
			{
				ReInitailizeSelectedValues(descendantShadeGroupsCollectionForVenetianandSaw);
				AddRemovePresetAssignmentForAssignableObjectInArea(areAllNLOShadesAssigned, descendantShadeGroupsCollectionForVenetianandSaw);
			}
		}

		/// <summary>
		/// Single-shade toggle with three outcomes. An existing assignment to the selected fade
		/// fighter preset means all three stage assignments are removed and the show unassigned. No
		/// facing direction means an alert and no change. Otherwise a default show may be assigned,
		/// and then the three assignments are added.
		/// </summary>
		private void AddRemovePresetAssignmentForAssignableObject(ShadeGroupModelView shadeGroupModelView)
		{
			bool isAddRemoveSuccessful = false;
			UICommunicationEventArgs data = new UICommunicationEventArgs(base.UIContext, QuantumResiUICommunicationType.AddPresetAssignmentForAssignableObject);
			EventMessenger.PublishUICommunicationEvent(data);
			if (shadeGroupModelView != null)
			{
				if (shadeGroupModelView.AssociatedPresetAssignments?.FirstOrDefault((PresetAssignmentModelView presetAss) => presetAss.PresetModelView.Id == SelectedFadeFighterPreset?.Id) != null)
				{
					RemoveNLOPresetAssignments(shadeGroupModelView);
					shadeGroupModelView.UnAssignShadeGroupFromNLOShow();
					isAddRemoveSuccessful = true;
				}
				else if (shadeGroupModelView.FacadeAssignedTo == null)
				{
					// Alert only: isAddRemoveSuccessful stays false, so
					// RaiseProgrammingPropertyChanged skips the commit and the full refresh.
					MessageDialogService.ShowDialogBoxOnActiveWindow(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UI_NLO_ShadeFacingDirectionNotAssigned), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UI_ID_ALERT), CustomDialogButtons.OK, CustomDialogIcons.Warning);
					isAddRemoveSuccessful = false;
				}
				else
				{
					if (extendedNloShowModelView == null && shadeGroupModelView.NaturalLightOptimizerShowMV == null && ExtendedNaturalLightOptimizerShows.Any((ExtendedNaturalLightOptimizerShowModelView naturalLightOptimizerShows) => naturalLightOptimizerShows.NLOShowModelView != null))
					{
						NaturalLightOptimizerShowModelView nLOShowModelView = ExtendedNaturalLightOptimizerShows.First((ExtendedNaturalLightOptimizerShowModelView naturalLightOptimizerShows) => naturalLightOptimizerShows.NLOShowModelView != null).NLOShowModelView;
						shadeGroupModelView.AssignShadeGrouptoNLOShow(nLOShowModelView);
						if (nLOShowModelView != null)
						{
							QuantumResiUtilities.LogNLOShowAppCenterEvent(nLOShowModelView, shadeGroupModelView.ShadeType.GetControlTypeForProcessor(shadeGroupModelView.ControlType));
						}
					}
					AssociatePresetAssignmentWithAssignableObject(shadeGroupModelView);
					isAddRemoveSuccessful = true;
				}
			}
			RaiseProgrammingPropertyChanged(shadeGroupModelView, isAddRemoveSuccessful);
		}

		/// <summary>
		/// For fade fighter, view and privacy in that order, it decrements each stage preset's
		/// active count and then removes that preset's assignment, all in the NaturalLightOptimizer
		/// command group. It uses the currently selected presets, so they must already match the
		/// shade's facade.
		/// </summary>
		private void RemoveNLOPresetAssignments(ShadeGroupModelView assignableObjectModelView)
		{
			AssignObjectTypeHandler.UpdateTheActiveAssignableObjectCount(SelectedFadeFighterPreset, assignableObjectModelView, AssignmentCommandGroup.NaturalLightOptimizer, -1);
			AssignObjectTypeHandler.RemovePresetAssignment(assignableObjectModelView, SelectedFadeFighterPreset, AssignmentCommandGroup.NaturalLightOptimizer);
			AssignObjectTypeHandler.UpdateTheActiveAssignableObjectCount(SelectedViewPreset, assignableObjectModelView, AssignmentCommandGroup.NaturalLightOptimizer, -1);
			AssignObjectTypeHandler.RemovePresetAssignment(assignableObjectModelView, SelectedViewPreset, AssignmentCommandGroup.NaturalLightOptimizer);
			AssignObjectTypeHandler.UpdateTheActiveAssignableObjectCount(SelectedPrivacyPreset, assignableObjectModelView, AssignmentCommandGroup.NaturalLightOptimizer, -1);
			AssignObjectTypeHandler.RemovePresetAssignment(assignableObjectModelView, SelectedPrivacyPreset, AssignmentCommandGroup.NaturalLightOptimizer);
			NaturalLightOptimizerModelView naturalLightOptimizerModelView = GetNaturalLightOptimizerModelView(assignableObjectModelView);
			// Once the area's NLO has no programming left, weather is switched off for it.
			if (naturalLightOptimizerModelView != null && !naturalLightOptimizerModelView.HasProgramming)
			{
				naturalLightOptimizerModelView.ToggleWeather(enable: false);
			}
		}

		/// <summary>
		/// Adds the three stage assignments. Each helper returns null when the area has no NLO or
		/// no programming entry matches the shade's facade, and that stage is then skipped.
		/// </summary>
		private void AssociatePresetAssignmentWithAssignableObject(ShadeGroupModelView assignableObjectModelView)
		{
			PresetAssignmentModelView newPresetAssignmentForAssignableObject = GetNewPresetAssignmentForAssignableObject(assignableObjectModelView);
			if (newPresetAssignmentForAssignableObject != null)
			{
				AssignObjectTypeHandler.AssociatePresetAssignmentWithAssignableObject(assignableObjectModelView, newPresetAssignmentForAssignableObject);
			}
			PresetAssignmentModelView newViewPresetAssignmentForAssignableObject = GetNewViewPresetAssignmentForAssignableObject(assignableObjectModelView);
			if (newViewPresetAssignmentForAssignableObject != null)
			{
				AssignObjectTypeHandler.AssociatePresetAssignmentWithAssignableObject(assignableObjectModelView, newViewPresetAssignmentForAssignableObject);
			}
			PresetAssignmentModelView newPrivacyPresetAssignmentForAssignableObject = GetNewPrivacyPresetAssignmentForAssignableObject(assignableObjectModelView);
			if (newPrivacyPresetAssignmentForAssignableObject != null)
			{
				AssignObjectTypeHandler.AssociatePresetAssignmentWithAssignableObject(assignableObjectModelView, newPrivacyPresetAssignmentForAssignableObject);
			}
		}

		/// <summary>
		/// Finds the facade programming entry for the shade and, as a side effect, makes that
		/// entry's first fade fighter preset the selected one. It then creates a default
		/// assignment: the show-based variant when the shade has a show, the plain default
		/// otherwise. The shade must have a facade, because the match reads FacadeAssignedTo.Id.
		/// </summary>
		private PresetAssignmentModelView GetNewPresetAssignmentForAssignableObject(ShadeGroupModelView assignableObjectModelView)
		{
			NaturalLightOptimizerModelView naturalLightOptimizerModelView = GetNaturalLightOptimizerModelView(assignableObjectModelView);
			if (naturalLightOptimizerModelView?.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == assignableObjectModelView.FacadeAssignedTo.Id) is NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming)
			{
				Preset domainObject = naturalLightOptimizerFadeFighterProgramming.FadeFighterStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
				SelectedFadeFighterPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject);
				if (assignableObjectModelView.NaturalLightOptimizerShowMV == null)
				{
					return SelectedFadeFighterPreset.AddDefaultNLOPresetAssignment(assignableObjectModelView, NaturalLightOptimizerStageType.FadeFighter);
				}
				return SelectedFadeFighterPreset.AddDefaultNLOPresetAssignmentUsingShow(assignableObjectModelView, NaturalLightOptimizerStageType.FadeFighter);
			}
			return null;
		}

		/// <summary>
		/// Same pattern as the fade fighter helper, for the view stage; it overwrites
		/// SelectedViewPreset.
		/// </summary>
		private PresetAssignmentModelView GetNewViewPresetAssignmentForAssignableObject(ShadeGroupModelView assignableObjectModelView)
		{
			NaturalLightOptimizerModelView naturalLightOptimizerModelView = GetNaturalLightOptimizerModelView(assignableObjectModelView);
			if (naturalLightOptimizerModelView?.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == assignableObjectModelView.FacadeAssignedTo.Id) is NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming)
			{
				Preset domainObject = naturalLightOptimizerFadeFighterProgramming.ViewStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
				SelectedViewPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject);
				if (assignableObjectModelView.NaturalLightOptimizerShowMV == null)
				{
					return SelectedViewPreset.AddDefaultNLOPresetAssignment(assignableObjectModelView, NaturalLightOptimizerStageType.View);
				}
				return SelectedViewPreset.AddDefaultNLOPresetAssignmentUsingShow(assignableObjectModelView, NaturalLightOptimizerStageType.View);
			}
			return null;
		}

		/// <summary>
		/// Same pattern for the privacy stage; it overwrites SelectedPrivacyPreset.
		/// </summary>
		private PresetAssignmentModelView GetNewPrivacyPresetAssignmentForAssignableObject(ShadeGroupModelView assignableObjectModelView)
		{
			NaturalLightOptimizerModelView naturalLightOptimizerModelView = GetNaturalLightOptimizerModelView(assignableObjectModelView);
			if (naturalLightOptimizerModelView?.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == assignableObjectModelView.FacadeAssignedTo.Id) is NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming)
			{
				Preset domainObject = naturalLightOptimizerFadeFighterProgramming.PrivacyStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
				SelectedPrivacyPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject);
				if (assignableObjectModelView.NaturalLightOptimizerShowMV == null)
				{
					return SelectedPrivacyPreset.AddDefaultNLOPresetAssignment(assignableObjectModelView, NaturalLightOptimizerStageType.Privacy);
				}
				return SelectedPrivacyPreset.AddDefaultNLOPresetAssignmentUsingShow(assignableObjectModelView, NaturalLightOptimizerStageType.Privacy);
			}
			return null;
		}

		/// <summary>
		/// Runs on every program action change but does its work only when this view is active. It
		/// resets the object type to ShadeGroup, republishes the selection if a fade fighter preset
		/// is known, rebuilds all NLO preset assignments and refreshes the tree and lists. The base
		/// handler always runs afterwards.
		/// </summary>
		protected override void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArguments)
		{
			base.SelectedProgramAction = eventArguments.Data;
			if (IsCurrentViewActive())
			{
				// Logs a usage event for opening NLO programming.
				DaldeVoUtilities.LogAppCenterEvent("Program | NLO");
				SetDefaultAssignableObjectType();
				if (SelectedFadeFighterPreset != null)
				{
					UIEventArgs message = new UIEventArgs(base.UIContext, SelectedAssignObjectType);
					EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(message);
				}
				// Assignments are rebuilt before the tree and list changes are raised, so the
				// refreshed views read the new state.
				UpdatePresetAssignmentForSelectedPresetinNLO();
				RaisePropertyChangedEvent("AreasCollectionView");
				RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
				RaisePropertyChangedEvent("IsNLOCompatibleShadeAvailable");
			}
			base.OnProgramActionChanged(eventArguments);
		}

		/// <summary>
		/// Triggered by a show selection event in the NLO context. Dropping the cache makes the
		/// next read of ExtendedNaturalLightOptimizerShows rebuild the list.
		/// </summary>
		private void OnNLOShowUpdated(UIEventArgs obj)
		{
			RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
			extendedNLOShows = null;
		}

		/// <summary>
		/// Publishes the current node's show entry as a selection in this UI context.
		/// </summary>
		private void RaiseNLOEvent()
		{
			UIEventArgs message = new UIEventArgs(base.UIContext, ExtendedNLOShowAssignedTo);
			EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(message);
		}

		/// <summary>
		/// Runs after a shade's facing direction has changed. For each stage it searches the first
		/// preset of every facade programming entry for this shade's assignment, matched by shade
		/// Id. It then moves that assignment to the matching stage preset of the shade's new
		/// facade, which also becomes the selected preset. Example: a shade moved to another facade
		/// keeps its assignment objects, which move from the old facade's fade fighter, privacy and
		/// view presets to the new facade's.
		/// </summary>
		private void OnShadeFacingDirectionChanged(UICommunicationEventArgs eventArgs)
		{
			ShadeGroupModelView shadeGroup = eventArgs.Data as ShadeGroupModelView;
			NaturalLightOptimizerModelView naturalLightOptimizerModelView = GetNaturalLightOptimizerModelView(shadeGroup);
			IEnumerable<ReadOnlyCollection<PresetAssignment>> enumerable = naturalLightOptimizerModelView?.NaturalLightOptimizerFadeFighterProgramming.Select((NaturalLightOptimizerFadeFighterProgramming programming) => programming.FadeFighterStage.ProgrammingModel.ObservablePresets[0].GetChildPresetAssignments());
			IEnumerable<ReadOnlyCollection<PresetAssignment>> enumerable2 = naturalLightOptimizerModelView?.NaturalLightOptimizerFadeFighterProgramming.Select((NaturalLightOptimizerFadeFighterProgramming programming) => programming.PrivacyStage.ProgrammingModel.ObservablePresets[0].GetChildPresetAssignments());
			IEnumerable<ReadOnlyCollection<PresetAssignment>> enumerable3 = naturalLightOptimizerModelView?.NaturalLightOptimizerFadeFighterProgramming.Select((NaturalLightOptimizerFadeFighterProgramming programming) => programming.ViewStage.ProgrammingModel.ObservablePresets[0].GetChildPresetAssignments());
			// The three queries share one NLO source, so they are null together and checking the
			// first covers all three.
			if (enumerable != null)
			{
				// Flattens every facade entry's child assignments and takes the first whose
				// assignable object is this shade, so at most one match is used per stage.
				PresetAssignment presetAssignment = enumerable.Select((ReadOnlyCollection<PresetAssignment> presetAssignments) => presetAssignments.Where((PresetAssignment presets) => (presets.AssignableObject as ShadeGroup).Id == shadeGroup.Id)).SelectMany((IEnumerable<PresetAssignment> i) => i).FirstOrDefault();
				if (presetAssignment != null)
				{
					PresetAssignmentModelView modelView = ModelViewCache.GetModelView<PresetAssignmentModelView>(presetAssignment);
					NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == shadeGroup.FacadeAssignedTo.Id);
					Preset domainObject = naturalLightOptimizerFadeFighterProgramming?.FadeFighterStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
					SelectedFadeFighterPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject);
					SelectedFadeFighterPreset.MovePresetAssignment(modelView);
				}
				PresetAssignment presetAssignment2 = enumerable2.Select((ReadOnlyCollection<PresetAssignment> presetAssignments) => presetAssignments.Where((PresetAssignment presets) => (presets.AssignableObject as ShadeGroup).Id == shadeGroup.Id)).SelectMany((IEnumerable<PresetAssignment> i) => i).FirstOrDefault();
				if (presetAssignment2 != null)
				{
					PresetAssignmentModelView modelView2 = ModelViewCache.GetModelView<PresetAssignmentModelView>(presetAssignment2);
					NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming2 = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == shadeGroup.FacadeAssignedTo.Id);
					Preset domainObject2 = naturalLightOptimizerFadeFighterProgramming2?.PrivacyStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
					SelectedPrivacyPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject2);
					SelectedPrivacyPreset.MovePresetAssignment(modelView2);
				}
				PresetAssignment presetAssignment3 = enumerable3.Select((ReadOnlyCollection<PresetAssignment> presetAssignments) => presetAssignments.Where((PresetAssignment presets) => (presets.AssignableObject as ShadeGroup).Id == shadeGroup.Id)).SelectMany((IEnumerable<PresetAssignment> i) => i).FirstOrDefault();
				if (presetAssignment3 != null)
				{
					PresetAssignmentModelView modelView3 = ModelViewCache.GetModelView<PresetAssignmentModelView>(presetAssignment3);
					NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming3 = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == shadeGroup.FacadeAssignedTo.Id);
					Preset domainObject3 = naturalLightOptimizerFadeFighterProgramming3?.ViewStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
					SelectedViewPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject3);
					SelectedViewPreset.MovePresetAssignment(modelView3);
				}
			}
			// Raised even when the shade's area has no NLO.
			RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
		}

		/// <summary>
		/// Rebuilds NLO assignment state from scratch. It clears associated assignments on all
		/// cached model views, re-associates each programmed shade that is left with none, and adds
		/// one to its area's active NLO count. It then refreshes the three selected presets, but
		/// only when a fade fighter preset is selected.
		/// </summary>
		protected void UpdatePresetAssignmentForSelectedPresetinNLO()
		{
			// Runs first, so the reset area values are in place before the per-shade increments
			// below.
			ClearAssociatedPresetAssignmentsinNLO();
			foreach (ShadeGroupModelView item in ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed)
			{
				AreaModelView areaModelView = item.AreaModelView;
				if (item.AssociatedPresetAssignmentModelView == null)
				{
					AssociatePresetAssignmentWithAssignableObject(item);
				}
				// One increment per programmed shade, counted against the shade group object type.
				areaModelView.UpdateTheActiveAssignableObjectCountInNLO(1, AssignObjectType.ShadeGroup);
			}
			if (SelectedFadeFighterPreset != null)
			{
				AssignObjectTypeHandler.UpdatePresetAssignmentForSelectedPreset(SelectedFadeFighterPreset);
				AssignObjectTypeHandler.UpdatePresetAssignmentForSelectedPreset(SelectedPrivacyPreset);
				AssignObjectTypeHandler.UpdatePresetAssignmentForSelectedPreset(SelectedViewPreset);
			}
		}

		/// <summary>
		/// Builds a reset action for each model view type and passes the map to
		/// ModelViewCache.UpdateModelViews. Most types only drop their associated preset
		/// assignment. HVAC zones also zero their sensor association count, areas reset descendant
		/// values and both Hyperion assignments, and occupancy groups clear their occupied and
		/// unoccupied assignments. Daylighting groups reset their associated areas, and control
		/// station devices clear their backlight and status intensity assignments.
		/// </summary>
		private void ClearAssociatedPresetAssignmentsinNLO()
		{
			Dictionary<Type, Action<AssignableObjectModelViewBase>> dictionary = new Dictionary<Type, Action<AssignableObjectModelViewBase>>
			{
				{
					typeof(ZoneModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(ChromaZoneModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(HVACZoneModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						HVACZoneModelView hVACZoneModelView = (HVACZoneModelView)assignableObjectModelView;
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
						hVACZoneModelView.DescendantActiveSensorAssociationCount = 0;
					}
				},
				{
					typeof(ShadeGroupModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(AreaModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						AreaModelView obj2 = (AreaModelView)assignableObjectModelView;
						obj2.ResetAllDescendantValues();
						obj2.ResetHyperionStateValue();
						obj2.ResetHyperionModeValue();
						obj2.HyperionStatePresetAssignment = null;
						obj2.HyperionModePresetAssignment = null;
					}
				},
				{
					typeof(OccupancyGroupModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						OccupancyGroupModelView occupancyGroupModelView = (OccupancyGroupModelView)assignableObjectModelView;
						occupancyGroupModelView.AssociatedPresetAssignmentModelView = null;
						occupancyGroupModelView.OccupiedLevelAssociatedPresetAssignment = null;
						occupancyGroupModelView.UnoccupiedLevelAssociatedPresetAssignment = null;
					}
				},
				{
					typeof(DaylightingGroupModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						DaylightingGroupModelView daylightingGroupModelView = (DaylightingGroupModelView)assignableObjectModelView;
						foreach (AreaModelView associatedArea in daylightingGroupModelView.AssociatedAreas)
						{
							associatedArea.ResetAllDescendantValues();
						}
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(VariableModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(SequenceModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(TimeClockModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(ThirdPartyDeviceModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(ControlStationDeviceModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
						assignableObjectModelView.AssociatedBacklightIntensityPresetAssignment = null;
						assignableObjectModelView.AssociatedStatusIntensityPresetAssignment = null;
					}
				},
				{
					typeof(DynamicKeypadModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(SliderControlStationDeviceModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(EnclosureDeviceModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(PartitionWallModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				},
				{
					typeof(DeviceSensorAssociationModelView),
					delegate (AssignableObjectModelViewBase assignableObjectModelView)
					{
						assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
					}
				}
			};
			ModelViewCache.UpdateModelViews(dictionary);
		}

		/// <summary>
		/// Any change to the domain show list drops the cached entries. The handler is attached in
		/// Initialize and removed in OnDispose.
		/// </summary>
		private void NaturalLightOptimizerShowModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			extendedNLOShows = null;
		}

		/// <summary>
		/// Reads the shade's view stage value against SelectedViewPreset. The setter below treats a
		/// null result as meaning the shade has no view value yet.
		/// </summary>
		private ParameterValueDisplayObject GetSelectedViewParameter(ShadeGroupModelView shadeGroupModelView)
		{
			return AssignObjectTypeHandler.GetSelectedNLOValueFromPresetAssignment(shadeGroupModelView.AssociatedPresetAssignments, SelectedViewPreset);
		}

		/// <summary>
		/// When no view value exists yet, it first creates the shade's assignment through the base
		/// AddUpdatePresetAssignmentForAssignableObject, then writes the value against
		/// SelectedViewPreset.
		/// </summary>
		private void SetSelectedViewParameter(ShadeGroupModelView shadeGroupModelView, ParameterValueDisplayObject parameterDisplayValue)
		{
			if (GetSelectedViewParameter(shadeGroupModelView) == null)
			{
				AddUpdatePresetAssignmentForAssignableObject(shadeGroupModelView);
			}
			AssignObjectTypeHandler.UpdateParameterValueOfAssignableObjectForNLO(shadeGroupModelView, parameterDisplayValue, SelectedViewPreset);
			RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
		}

		private ParameterValueDisplayObject GetSelectedPrivacyParameter(ShadeGroupModelView shadeGroupModelView)
		{
			return AssignObjectTypeHandler.GetSelectedNLOValueFromPresetAssignment(shadeGroupModelView.AssociatedPresetAssignments, SelectedPrivacyPreset);
		}

		/// <summary>
		/// Same as SetSelectedViewParameter, against SelectedPrivacyPreset.
		/// </summary>
		private void SetSelectedPrivacyParameter(ShadeGroupModelView shadeGroupModelView, ParameterValueDisplayObject parameterDisplayValue)
		{
			if (GetSelectedPrivacyParameter(shadeGroupModelView) == null)
			{
				AddUpdatePresetAssignmentForAssignableObject(shadeGroupModelView);
			}
			AssignObjectTypeHandler.UpdateParameterValueOfAssignableObjectForNLO(shadeGroupModelView, parameterDisplayValue, SelectedPrivacyPreset);
			RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
		}

		/// <summary>
		/// Shortcut to the selected root area, read anew on every access.
		/// </summary>
		public static AreaModelView RootAreaModelView => ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;

		/// <summary>
		/// A new one-item list on each read, so the tree's source is always the current root area.
		/// </summary>
		public override ICollection SourceCollection => new List<AreaModelView> { RootAreaModelView };

		/// <summary>
		/// Adds the facing direction subscription on top of the base subscriptions.
		/// </summary>
		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnShadeFacingDirectionChanged, QuantumResiUICommunicationType.ShadeFacingDirectionChanged);
		}

		/// <summary>
		/// Only show selections in the NLO programming context invalidate the show cache; the base
		/// handler always runs.
		/// </summary>
		protected override void OnObjectSelected(UIEventArgs eventArguments)
		{
			// The (object) cast makes this a reference comparison of UI contexts.
			if ((object)eventArguments.UIContext == QuantumResiUIContext.NaturalLightOptimizingProgramming && eventArguments.Data is NaturalLightOptimizerShowModelView)
			{
				OnNLOShowUpdated(eventArguments);
			}
			base.OnObjectSelected(eventArguments);
		}

		/// <summary>
		/// Loads the start and end time types and starts listening for show list changes; OnDispose
		/// removes the same handler.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			InitializeTimeEvents();
			ProjectModelView.GetInstance.DomainModelView.NaturalLightOptimizerShowModelViewCollection.CollectionChanged += NaturalLightOptimizerShowModelViewCollection_CollectionChanged;
		}

		/// <summary>
		/// For an area node, a facade is reported only when all NLO shades that have one agree; for
		/// a shade group node it is the shade's own facade; other node types give null. The setter
		/// applies the value to the shade, or to every NLO shade of the area.
		/// </summary>
		public FacadeModelView FacadeAssignedTo
		{
			get
			{
				FacadeModelView result = null;
				switch (AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode).ObjectType)
				{
					case ObjectType.Area:
						{
							AreaModelView areaModelView = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode) as AreaModelView;
							result = GetFacadeAssignedTo(areaModelView);
							break;
						}
					case ObjectType.ShadeGroup:
						result = GetFacadeAssignedTo(ShadeGroupMV);
						break;
				}
				return result;
			}
			set
			{
				AssignableObjectModelViewBase assignableObjectForSelectedNode = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode);
				switch (assignableObjectForSelectedNode.ObjectType)
				{
					case ObjectType.Area:
						{
							AreaModelView areaModelView = assignableObjectForSelectedNode as AreaModelView;
							SetFacadeAssignedTo(areaModelView, value);
							break;
						}
					case ObjectType.ShadeGroup:
						{
							ShadeGroupModelView shadeGroup = assignableObjectForSelectedNode as ShadeGroupModelView;
							SetFacadeAssignedTo(shadeGroup, value);
							break;
						}
				}
				RaisePropertyChangedEvent("FacadeAssignedTo");
			}
		}

		/// <summary>
		/// Skips shades with no facade and returns a facade only when exactly one distinct one
		/// remains. Example: North, North and an unassigned shade give North; North and South give
		/// null; no assigned shades give null. Distinct uses FacadeModelView's default equality.
		/// </summary>
		private FacadeModelView GetFacadeAssignedTo(AreaModelView areaModelView)
		{
			List<FacadeModelView> allFacade = new List<FacadeModelView>();
			areaModelView?.GetAllNLOShadesInArea()?.ForEach(delegate (ShadeGroupModelView shade)
			{
				if (shade.FacadeAssignedTo != null)
				{
					allFacade.Add(shade.FacadeAssignedTo);
				}
			});
			if (allFacade.Distinct().Count() != 1)
			{
				return null;
			}
			return allFacade.FirstOrDefault();
		}

		private FacadeModelView GetFacadeAssignedTo(ShadeGroupModelView shadeGroupModelView)
		{
			return shadeGroupModelView.FacadeAssignedTo;
		}

		/// <summary>
		/// Each shade first reloads the selected presets from its current facade, so the move in
		/// AssignFacadeToShadeandRaiseProperties takes assignments from the old facade's presets.
		/// </summary>
		private void SetFacadeAssignedTo(AreaModelView areaModelView, FacadeModelView value)
		{
			areaModelView?.GetAllNLOShadesInArea()?.ForEach(delegate (ShadeGroupModelView shadeGroup)
			{
				ReInitailizeSelectedValues(shadeGroup);
				AssignFacadeToShadeandRaiseProperties(shadeGroup, value);
			});
		}

		private void SetFacadeAssignedTo(ShadeGroupModelView shadeGroup, FacadeModelView value)
		{
			AssignFacadeToShadeandRaiseProperties(shadeGroup, value);
		}

		/// <summary>
		/// Does nothing when the facade is unchanged. Otherwise it stores the new facade before
		/// moving the existing assignments. The order matters: the move finds its destination
		/// through the new FacadeAssignedTo, while the source is matched through the old presets
		/// that are still selected.
		/// </summary>
		private void AssignFacadeToShadeandRaiseProperties(ShadeGroupModelView shadeGroup, FacadeModelView facade)
		{
			if (shadeGroup.FacadeAssignedTo != facade)
			{
				shadeGroup.FacadeAssignedTo = facade;
				GetNewPresetAssignmentForAssignableObjectAfterMove(shadeGroup);
				shadeGroup.OnPropertyChanged("FacadeDirection");
				shadeGroup.OnPropertyChanged("FacadeAssignedTo");
				shadeGroup.OnPropertyChanged("HasNLOProgramming");
				OnPropertyChanged("SelectedFadeFighterParameter");
				OnPropertyChanged("SelectedViewParameter");
				OnPropertyChanged("SelectedPrivacyParameter");
				RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
			}
		}

		/// <summary>
		/// The selected node as a shade group, or null when the node is of another type.
		/// </summary>
		public ShadeGroupModelView ShadeGroupMV => AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode) as ShadeGroupModelView;

		/// <summary>
		/// Despite the name, returns the NLO shades that have no facing direction, so an empty list
		/// means all are assigned. Each such shade gets a non-committing refresh so its facade
		/// display updates. Other object types return an empty list.
		/// </summary>
		private List<ShadeGroupModelView> AreAllNLOShadeDirectionsAssigned(AssignableObjectModelViewBase assignableObjectModelView)
		{
			List<ShadeGroupModelView> shadeDirectionsNotAssigned = new List<ShadeGroupModelView>();
			switch (assignableObjectModelView.ObjectType)
			{
				case ObjectType.Area:
					{
						IEnumerable<ShadeGroupModelView> allNLOShadesInArea = (assignableObjectModelView as AreaModelView)?.GetAllNLOShadesInArea();
						if (allNLOShadesInArea == null)
						{
							break;
						}
						allNLOShadesInArea.ForEach(delegate (ShadeGroupModelView shade)
						{
							if (shade.FacadeAssignedTo == null)
							{
								shadeDirectionsNotAssigned.Add(shade);
								RaiseProgrammingPropertyChanged(shade, isAddRemoveSuccessful: false);
							}
						});
						break;
					}
				case ObjectType.ShadeGroup:
					{
						ShadeGroupModelView shadeGroupModelView = assignableObjectModelView as ShadeGroupModelView;
						if (shadeGroupModelView != null && shadeGroupModelView.FacadeAssignedTo == null)
						{
							shadeDirectionsNotAssigned.Add(shadeGroupModelView);
							RaiseProgrammingPropertyChanged(shadeGroupModelView, isAddRemoveSuccessful: false);
						}
						break;
					}
			}
			return shadeDirectionsNotAssigned;
		}

		/// <summary>
		/// The getter returns, for an area, the single show entry shared by all its programmed NLO
		/// shades, or null if they differ. For a shade group it returns the shade's show entry, or
		/// the no-show entry when the shade has programming but no show. The setter ignores an
		/// unchanged value, refuses with a listing dialog when any affected shade lacks a facing
		/// direction, then makes sure NLOs exist and applies the show.
		/// </summary>
		public ExtendedNaturalLightOptimizerShowModelView ExtendedNLOShowAssignedTo
		{
			get
			{
				ExtendedNaturalLightOptimizerShowModelView result = null;
				switch (AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode).ObjectType)
				{
					case ObjectType.Area:
						{
							AreaModelView areaModelView = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode) as AreaModelView;
							result = GetExtendedNLOShowAssignedTo(areaModelView);
							break;
						}
					case ObjectType.ShadeGroup:
						result = GetExtendedNLOShowAssignedTo(ShadeGroupMV);
						break;
				}
				return result;
			}
			set
			{
				AssignableObjectModelViewBase assignableObjectForSelectedNode = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode);
				// The comparison is against the getter, so choosing the entry already shown for an
				// area does nothing.
				if (assignableObjectForSelectedNode == null || ExtendedNLOShowAssignedTo == value)
				{
					return;
				}
				// Checked before anything changes, so no shade is reassigned when any of them is
				// refused.
				List<ShadeGroupModelView> list = AreAllNLOShadeDirectionsAssigned(assignableObjectForSelectedNode);
				if (list.Any())
				{
					string text = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UI_NLO_ShadeFacingDirectionNotAssigned);
					foreach (ShadeGroupModelView item in list)
					{
						string text2 = Environment.NewLine + item.FullPathWithoutAreaWithAngleSeparator;
						text += text2;
					}
					MessageDialogService.ShowDialogBoxOnActiveWindow(text, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UI_NLO_ErrorAssigningNLOPresetSelected), CustomDialogButtons.OK, CustomDialogIcons.Warning);
					return;
				}
				// Held while the show is applied, so the add paths do not pick a default show
				// during an explicit choice.
				extendedNloShowModelView = value;
				switch (assignableObjectForSelectedNode.ObjectType)
				{
					case ObjectType.Area:
						{
							AreaModelView areaModelView = assignableObjectForSelectedNode as AreaModelView;
							CreateNLOForArea(areaModelView);
							SetExtendedNLOShowAssignedTo(areaModelView, value);
							break;
						}
					case ObjectType.ShadeGroup:
						{
							ShadeGroupModelView shadeGroupModelView = assignableObjectForSelectedNode as ShadeGroupModelView;
							CreateNLO(shadeGroupModelView);
							SetExtendedNLOShowAssignedTo(shadeGroupModelView, value);
							break;
						}
				}
				// Cleared so that later add/remove commands can again pick a default show.
				extendedNloShowModelView = null;
			}
		}

		/// <summary>
		/// Only shades with programming are counted, and each maps to its show's entry or to the
		/// no-show entry. Example: two shades on the same show plus one unprogrammed shade give
		/// that show; one show shade and one custom shade give null.
		/// </summary>
		private ExtendedNaturalLightOptimizerShowModelView GetExtendedNLOShowAssignedTo(AreaModelView areaModelView)
		{
			List<ExtendedNaturalLightOptimizerShowModelView> allNLOShowsAssigned = new List<ExtendedNaturalLightOptimizerShowModelView>();
			areaModelView?.GetAllNLOShadesInArea()?.ForEach(delegate (ShadeGroupModelView shade)
			{
				ExtendedNaturalLightOptimizerShowModelView item = null;
				if (shade.HasNLOProgramming)
				{
					item = ((shade.NaturalLightOptimizerShowMV != null) ? GetActualExtendedNLOShow(shade) : GetCustomExtendedNLOShow());
					allNLOShowsAssigned.Add(item);
				}
			});
			if (allNLOShowsAssigned.Distinct().Count() != 1)
			{
				return null;
			}
			return allNLOShowsAssigned.FirstOrDefault();
		}

		private ExtendedNaturalLightOptimizerShowModelView GetExtendedNLOShowAssignedTo(ShadeGroupModelView shadeGroupModelView)
		{
			ExtendedNaturalLightOptimizerShowModelView result = null;
			if (shadeGroupModelView != null && shadeGroupModelView.HasNLOProgramming)
			{
				result = ((shadeGroupModelView.NaturalLightOptimizerShowMV != null) ? GetActualExtendedNLOShow(shadeGroupModelView) : GetCustomExtendedNLOShow());
			}
			return result;
		}

		private void SetExtendedNLOShowAssignedTo(AreaModelView areaModelView, ExtendedNaturalLightOptimizerShowModelView value)
		{
			areaModelView?.GetAllNLOShadesInArea()?.ForEach(delegate (ShadeGroupModelView shadeGroup)
			{
				SetExtendedNLOShowAssignedTo(shadeGroup, value);
			});
		}

		/// <summary>
		/// Reloads the selected presets before reassigning, because RemoveNLOPresetAssignments
		/// inside AssignNLOShowToArea removes assignments through those presets.
		/// </summary>
		private void SetExtendedNLOShowAssignedTo(ShadeGroupModelView shadeGroupModelView, ExtendedNaturalLightOptimizerShowModelView value)
		{
			ReInitailizeSelectedValues(shadeGroupModelView);
			AssignNLOShowToArea(shadeGroupModelView, value.NLOShowModelView);
		}

		/// <summary>
		/// The entry with no underlying show, which stands for programming without a show.
		/// </summary>
		private ExtendedNaturalLightOptimizerShowModelView GetCustomExtendedNLOShow()
		{
			return ExtendedNaturalLightOptimizerShows.FirstOrDefault((ExtendedNaturalLightOptimizerShowModelView x) => x.NLOShowModelView == null);
		}

		/// <summary>
		/// The entry wrapping the shade's current show, or null when that show is not in the cached
		/// list.
		/// </summary>
		private ExtendedNaturalLightOptimizerShowModelView GetActualExtendedNLOShow(ShadeGroupModelView shadeGroupModelView)
		{
			return ExtendedNaturalLightOptimizerShows.FirstOrDefault((ExtendedNaturalLightOptimizerShowModelView x) => x.NLOShowModelView == shadeGroupModelView?.NaturalLightOptimizerShowMV);
		}

		/// <summary>
		/// Applies a show, or no show, to one shade. For a real show: if it is unchanged nothing
		/// happens; otherwise existing programming is removed, the show assigned and the
		/// assignments recreated through the base add/update. For no show: existing programming is
		/// removed and the show unassigned, then the default view and privacy values are written
		/// when a view preset is selected.
		/// </summary>
		public void AssignNLOShowToArea(ShadeGroupModelView shadeGroup, NaturalLightOptimizerShowModelView naturalLightOptimizerShowModelView)
		{
			if (naturalLightOptimizerShowModelView != null)
			{
				if (shadeGroup.NaturalLightOptimizerShowMV == naturalLightOptimizerShowModelView)
				{
					return;
				}
				if (shadeGroup.HasNLOProgramming)
				{
					RemoveNLOPresetAssignments(shadeGroup);
				}
				shadeGroup.AssignShadeGrouptoNLOShow(naturalLightOptimizerShowModelView);
				AddUpdatePresetAssignmentForAssignableObject(shadeGroup);
				OnPropertyChanged("ExtendedNLOShowAssignedTo");
				shadeGroup.OnPropertyChanged("HasNLOProgramming");
				RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
				// The usage event is logged only for a real show.
				if (shadeGroup.NaturalLightOptimizerShowMV != null)
				{
					QuantumResiUtilities.LogNLOShowAppCenterEvent(shadeGroup.NaturalLightOptimizerShowMV, shadeGroup.ShadeType.GetControlTypeForProcessor(shadeGroup.ControlType));
				}
			}
			else
			{
				if (shadeGroup.HasNLOProgramming)
				{
					RemoveNLOPresetAssignments(shadeGroup);
					shadeGroup.UnAssignShadeGroupFromNLOShow();
				}
				// The defaults are written through SetSelectedViewParameter, which calls the base
				// add/update first when the shade has no view value.
				if (SelectedViewPreset != null)
				{
					SetDefaultValuesForViewAndPrivacy(shadeGroup);
				}
				OnPropertyChanged("ExtendedNLOShowAssignedTo");
				shadeGroup.OnPropertyChanged("HasNLOProgramming");
				RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
			}
		}

		/// <summary>
		/// Moves each of the shade's existing stage assignments from the currently selected preset
		/// to the same stage's first preset under the shade's new facade, and makes that preset the
		/// selected one. Example: with the old facade's privacy preset selected, the shade's
		/// privacy assignment is found by that preset's Id and moved under the new facade's privacy
		/// preset. Stages with no selected preset or no matching assignment are skipped, and any
		/// exception is logged and rethrown.
		/// </summary>
		private void GetNewPresetAssignmentForAssignableObjectAfterMove(ShadeGroupModelView assignableObjectModelView)
		{
			try
			{
				NaturalLightOptimizerModelView naturalLightOptimizerModelView = GetNaturalLightOptimizerModelView(assignableObjectModelView);
				if (SelectedFadeFighterPreset != null && naturalLightOptimizerModelView != null)
				{
					PresetAssignmentModelView presetAssignmentModelView = assignableObjectModelView.AssociatedPresetAssignments.FirstOrDefault((PresetAssignmentModelView presetAss) => presetAss.PresetModelView.Id == SelectedFadeFighterPreset.Id);
					if (presetAssignmentModelView != null)
					{
						NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == assignableObjectModelView.FacadeAssignedTo.Id);
						Preset domainObject = naturalLightOptimizerFadeFighterProgramming?.FadeFighterStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
						SelectedFadeFighterPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject);
						SelectedFadeFighterPreset.MovePresetAssignment(presetAssignmentModelView);
					}
				}
				if (SelectedPrivacyPreset != null && naturalLightOptimizerModelView != null)
				{
					PresetAssignmentModelView presetAssignmentModelView2 = assignableObjectModelView.AssociatedPresetAssignments.FirstOrDefault((PresetAssignmentModelView presetAss) => presetAss.PresetModelView.Id == SelectedPrivacyPreset.Id);
					if (presetAssignmentModelView2 != null)
					{
						NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming2 = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == assignableObjectModelView.FacadeAssignedTo.Id);
						Preset domainObject2 = naturalLightOptimizerFadeFighterProgramming2?.PrivacyStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
						SelectedPrivacyPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject2);
						SelectedPrivacyPreset.MovePresetAssignment(presetAssignmentModelView2);
					}
				}
				if (SelectedViewPreset != null && naturalLightOptimizerModelView != null)
				{
					PresetAssignmentModelView presetAssignmentModelView3 = assignableObjectModelView.AssociatedPresetAssignments.FirstOrDefault((PresetAssignmentModelView presetAss) => presetAss.PresetModelView.Id == SelectedViewPreset.Id);
					if (presetAssignmentModelView3 != null)
					{
						NaturalLightOptimizerFadeFighterProgramming naturalLightOptimizerFadeFighterProgramming3 = naturalLightOptimizerModelView.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault((NaturalLightOptimizerFadeFighterProgramming programming) => programming.AssociatedFacade.Id == assignableObjectModelView.FacadeAssignedTo.Id);
						Preset domainObject3 = naturalLightOptimizerFadeFighterProgramming3?.ViewStage.ProgrammingModel.ObservablePresets.FirstOrDefault();
						SelectedViewPreset = ModelViewCache.GetModelView<PresetModelView>(domainObject3);
						SelectedViewPreset.MovePresetAssignment(presetAssignmentModelView3);
					}
				}
			}
			catch (Exception exception)
			{
				Log.LogError(exception, "Moving preset assignment from one preset to another preset in NLO failed.");
				throw;
			}
		}

		public DomainModelView DomainModelView => ProjectModelView.GetInstance.DomainModelView;

		/// <summary>
		/// The facing direction choices come from the domain's facade collection.
		/// </summary>
		public FacadeModelViewCollection ShadeFacingDirectionTypes => DomainModelView.FacadeModelViewCollection;

		/// <summary>
		/// Works on any selected assignable object, not only shade groups. The setter creates the
		/// assignment when no value exists yet, then writes the value against the selected fade
		/// fighter preset.
		/// </summary>
		public ParameterValueDisplayObject SelectedFadeFighterParameter
		{
			get
			{
				AssignableObjectModelViewBase assignableObjectForSelectedNode = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode);
				return AssignObjectTypeHandler.GetSelectedNLOValueFromPresetAssignment(assignableObjectForSelectedNode.AssociatedPresetAssignments, SelectedFadeFighterPreset);
			}
			set
			{
				AssignableObjectModelViewBase assignableObjectForSelectedNode = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode);
				if (SelectedFadeFighterParameter == null)
				{
					AddUpdatePresetAssignmentForAssignableObject(assignableObjectForSelectedNode);
				}
				AssignObjectTypeHandler.UpdateParameterValueOfAssignableObjectForNLO(assignableObjectForSelectedNode, value, SelectedFadeFighterPreset);
				RaisePropertyChangedEvent("SelectedFadeFighterParameter");
				RaisePropertyChangedEvent("ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed");
			}
		}

		/// <summary>
		/// Casts the selected node to a shade group before reading or writing the view value.
		/// </summary>
		public ParameterValueDisplayObject SelectedViewParameter
		{
			get
			{
				AssignableObjectModelViewBase obj = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode);
				return GetSelectedViewParameter(obj as ShadeGroupModelView);
			}
			set
			{
				AssignableObjectModelViewBase shadeGroupModelView = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode);
				SetSelectedViewParameter(shadeGroupModelView as ShadeGroupModelView, value);
				RaisePropertyChangedEvent("SelectedViewParameter");
			}
		}

		/// <summary>
		/// Same as SelectedViewParameter, for the privacy stage.
		/// </summary>
		public ParameterValueDisplayObject SelectedPrivacyParameter
		{
			get
			{
				AssignableObjectModelViewBase obj = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode);
				return GetSelectedPrivacyParameter(obj as ShadeGroupModelView);
			}
			set
			{
				AssignableObjectModelViewBase shadeGroupModelView = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode);
				SetSelectedPrivacyParameter(shadeGroupModelView as ShadeGroupModelView, value);
				RaisePropertyChangedEvent("SelectedPrivacyParameter");
			}
		}

		/// <summary>
		/// Recomputed on every read as a new list: the shade groups held directly by non-instance
		/// leaf areas that have NLO programming.
		/// </summary>
		public List<ShadeGroupModelView> ShadeGroupsCollectionForVenetianandSawDustNLOProgrammed => (from shadeGroup in RootAreaModelView.GetAllLeafAreas().Where(leafArea => !leafArea.IsInstanceArea).SelectMany((AreaModelView areamodelView) => areamodelView.ShadeGroupModelViewCollection)
			where shadeGroup.HasNLOProgramming
			select shadeGroup).ToList();

		/// <summary>
		/// True when any non-instance leaf area has a shade in its
		/// DescendantShadeGroupsCollectionForVenetianandSawDust.
		/// </summary>
		public bool IsNLOCompatibleShadeAvailable => RootAreaModelView.GetAllLeafAreas().Where(leafArea => !leafArea.IsInstanceArea).SelectMany((AreaModelView areamodelView) => areamodelView.DescendantShadeGroupsCollectionForVenetianandSawDust).Any();

		/// <summary>
		/// Shared singleton that holds the start and end time types; the time type commands write
		/// into it.
		/// </summary>
		public NaturalLightOptimizerSettingManager NaturalLightOptimizerSettingManager => Singleton<NaturalLightOptimizerSettingManager>.Instance;

		/// <summary>
		/// Creates this view model's commands after the base commands.
		/// </summary>
		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();
			SelectedEndTimeTypeChangedCommand = new DelegateCommand<object>(SelectedEndTimeTypeChanged);
			SelectedStartTimeTypeChangedCommand = new DelegateCommand<object>(SelectedStartTimeTypeChanged);
			ExpandAllShadeCommand = new DelegateCommand<object>(ToggleExpandAllShadeState);
			CollapseAllShadeCommand = new DelegateCommand<object>(ToggleCollapseAllShadeState);
			ToggleWeatherCommand = new DelegateCommand<object>(ToggleWeather);
		}

		/// <summary>
		/// Loads both time types as a normal load, not as an undo or redo.
		/// </summary>
		private void InitializeTimeEvents()
		{
			NaturalLightOptimizerSettingManager.LoadStartTimeEventTimeType();
			NaturalLightOptimizerSettingManager.LoadEndTimeEventTimeType();
		}

		/// <summary>
		/// Writes view 0 and then privacy 30 to the shade; each write creates the assignment when
		/// that stage has no value yet.
		/// </summary>
		private void SetDefaultValuesForViewAndPrivacy(ShadeGroupModelView shadeGroupModelView)
		{
			SetSelectedViewParameter(shadeGroupModelView, defaultvaluesforView);
			SetSelectedPrivacyParameter(shadeGroupModelView, defaultvaluesforPrivacy);
		}

		/// <summary>
		/// Ties this view model to the NaturalLightOptimization program action.
		/// </summary>
		public override ProgramAction SupportedProgramAction => ProgramAction.NaturalLightOptimization;

		/// <summary>
		/// This view always starts in shade group mode.
		/// </summary>
		protected override void SetDefaultAssignableObjectType()
		{
			SelectedAssignObjectType = AssignObjectType.ShadeGroup;
		}

		/// <summary>
		/// Detaches the show list handler added in Initialize before base disposal, so the
		/// singleton's collection no longer references this view model.
		/// </summary>
		protected override void OnDispose()
		{
			ProjectModelView.GetInstance.DomainModelView.NaturalLightOptimizerShowModelViewCollection.CollectionChanged -= NaturalLightOptimizerShowModelViewCollection_CollectionChanged;
			base.OnDispose();
		}

		/// <summary>
		/// Logger used when moving preset assignments between presets fails.
		/// </summary>
		private static ILogger<NaturalLightOptimizationRightViewModel> Log => BelridorLogging<NaturalLightOptimizationRightViewModel>.Log;
	}
}
