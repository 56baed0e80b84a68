/*
 * Edits a room's loads from a data grid and from add, delete, cut, copy and paste commands. A cell
 * edit runs through LoadPropertyModified: customization and excluded-area checks come first, then
 * AssignModifiedLoadProperty, and prevalidation failures become dialogs. New loads are routed by
 * load type to a smart lamp, an emitter or a switch leg in a given or fresh zone; helpers that
 * create a zone up front delete it again if it ends up with no members. Delete, cut, copy and
 * paste act on the command parameter or the selected load, through a shared clipboard keyed by UI
 * context. IDataErrorInfo reports a missing loads count.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Unity;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design
{
	using Infrastructure.BusinessRuleFramework;
	using Infrastructure.Configuration;
	using Infrastructure.DomainObjectFramework;
	using Infrastructure.ExceptionFramework;
	using Infrastructure.I18N;
	using InfoObjects.ModelInfo;
	using System;
	using System.ComponentModel;
	public partial class SwitchLegsViewModel : LoadsViewModelBase, IDataErrorInfo
	{
		/// <summary>
		/// Applies one edited grid cell to its load. A cell without a column identifier is ignored.
		/// A fixture-assignment edit that makes a load controllable in an excluded area is applied
		/// only if the user confirms; any other edit is applied directly.
		/// </summary>
		private void LoadPropertyModified(object parameter)
		{
			DataGridCellArgs dataGridCellArgs = (DataGridCellArgs)parameter;
			if (string.IsNullOrEmpty(dataGridCellArgs.ColumnIdentifier))
			{
				return;
			}

			DomainObjectModelViewBase loadModelViewFromDataGridCell = GetLoadModelViewFromDataGridCell(dataGridCellArgs);

			// An edit to a customizable property is dropped here when the zonable has a
			// user-defined fixture, is not yet customized, and CanUserUpdateSwitchlegValue returns
			// false.
			if (loadModelViewFromDataGridCell?.ParentModelView is IZonableModelView zonableModelView && zonableModelView.AssignedFixtureModelView != null && zonableModelView.AssignedFixtureModelView.IsUserDefined && !zonableModelView.IsCustomized && IsCustomizeableProperty(dataGridCellArgs) && !CanUserUpdateSwitchlegValue())
			{
				return;
			}
			try
			{
				// For AAIO device to get Switchleg ASBO warning and ignore.
				if (loadModelViewFromDataGridCell?.ObjectType == ObjectType.FixtureAssignment && IsSwitchLegControllable(dataGridCellArgs, (FixtureAssignmentModelView)loadModelViewFromDataGridCell))
				{
					if (ExcludedAreaFromVueHelper.GetUserResponse())
					{
						AssignModifiedLoadProperty(dataGridCellArgs.ColumnIdentifier, dataGridCellArgs.NewValue, loadModelViewFromDataGridCell);
					}
				}
				else
				{
					AssignModifiedLoadProperty(dataGridCellArgs.ColumnIdentifier, dataGridCellArgs.NewValue, loadModelViewFromDataGridCell);
				}
			}
			catch (PreValidationException ex)
			{
				// The two load-limit codes get the equipment-limit message built from the cell and
				// the load; any other code is shown only if it carries a message.
				if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.Switchlegs_Can_Not_Be_More_Than_32)
				{
					ErrorMessegeForExceedingLoadLimitOnEquipment(I18NStringKey.Switchlegs_Can_Not_Be_More_Than_32, dataGridCellArgs, (FixtureAssignmentModelView)loadModelViewFromDataGridCell);
				}
				else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.Switchlegs_Limit_Exceeded)
				{
					ErrorMessegeForExceedingLoadLimitOnEquipment(I18NStringKey.Switchlegs_Limit_Exceeded, dataGridCellArgs, (FixtureAssignmentModelView)loadModelViewFromDataGridCell);
				}
				else if (!string.IsNullOrEmpty(ex.Message))
				{
					this.MessageDialogService.ShowError(ex.Message);
				}
				// In test mode the exception is rethrown after the dialog, so a test sees the
				// failure instead of only a dialog.
				if (UtilityFunctions.IsInTestMode)
				{
					throw;
				}
			}
		}
		/// <summary>
		/// Returns true only in an excluded area. There it holds when no fixture assignment is
		/// given, or when a different fixture or a new load type is chosen and the resulting load
		/// type is controllable. Because &amp;&amp; binds tighter than ||, the condition reads
		/// (FixtureType column and fixture changed) or LoadType column.
		/// </summary>
		private bool IsSwitchLegControllable(DataGridCellArgs propertyModifiedArgs, FixtureAssignmentModelView fixtureAssignmentModelView)
		{
			if (this.SelectedAreaModelView.IsAreaExcludedFromVue())
			{
				if (fixtureAssignmentModelView is null)
				{
					return true;
				}
				if (propertyModifiedArgs.ColumnIdentifier.Equals("FixtureType") && IsFixtureValueChanged(fixtureAssignmentModelView.AssignedFixtureModelView, propertyModifiedArgs.NewValue) || propertyModifiedArgs.ColumnIdentifier.Equals("LoadType"))
				{
					// A FixtureType edit carries a FixtureModelView, whose load type is checked. A
					// LoadType edit carries a KeyValuePair of display text and LoadType, so its
					// Value is checked instead.
					if (propertyModifiedArgs.NewValue is FixtureModelView fixtureModelView)
					{
						return ExcludedAreaFromVueHelper.IsLoadTypeControllable(fixtureModelView.LoadType);
					}

					return ExcludedAreaFromVueHelper.IsLoadTypeControllable(((KeyValuePair<string, LoadType>)propertyModifiedArgs.NewValue).Value);
				}
			}
			return false;
		}

		private void AskIfALCRsAreNeededOrNot()
		{
			// The ALCR message is shown only for a switch leg that supports emergency mode.
			if(SelectedSwitchLegModelView.IsEmergencyModeSupported)
			{
				ApplicationViewModel.ShowALCRsMessage();
			}
		}

		/// <summary>
		/// Returns null when the cell's data context is not an ILoadViewModel; the caller handles
		/// that with null-conditional access.
		/// </summary>
		private DomainObjectModelViewBase GetLoadModelViewFromDataGridCell(DataGridCellArgs dataGridCellArgs)
		{
			if (dataGridCellArgs.DataContext is not ILoadViewModel load) return null;
			return load.LoadModelView;
		}


		/// <summary>
		/// The parameter list holds the load at index 0 and the indicator string at index 1. The
		/// command is enabled only when the load already belongs to a zone.
		/// </summary>
		private bool CanExecuteAddFixtureTypeToLoad(object parameters)
		{
			if (parameters is List<object> parameterList)
			{
				return parameterList[0] is ILoadViewModel load && load.ZonableModelView.AssociatedZone is not null;
			}
			return false;
		}

		private void AddFixtureTypeToLoad(object parameters)
		{
			if (parameters is List<object> parameterList)
			{
				ILoadViewModel load = (ILoadViewModel)parameterList[0];
				string indicatorString = (string)parameterList[1];

				load.AddFixtureType(indicatorString);
			}
		}

		/// <summary>
		/// A null LoadsCount, which the indexer below reports as an error, disables adding a zone,
		/// as does a load type without zoning.
		/// </summary>
		protected override bool CanExecuteAddNewZoneInSelectedAreaCommand(object parameter) => this.SelectedLoadType.DoesLoadTypeSupportZoning() && this.LoadsCount.HasValue;

		/// <summary>
		/// Creates a whole zone of LoadsCount loads of the selected type. The first load creates
		/// the zone, and the remaining loads are added to it.
		/// </summary>
		protected override void AddNewZoneInSelectedArea(object parameter)
		{
			if (this.SelectedAreaModelView is not null)
			{
				try
				{
					// In an excluded area, adding a controllable load type needs the user's
					// consent; if the user declines, nothing is created.
					if (this.SelectedAreaModelView.IsAreaExcludedFromVue() && ExcludedAreaFromVueHelper.IsLoadTypeControllable(this.SelectedLoadType) && !ExcludedAreaFromVueHelper.GetUserResponse()) { 
						return;
					}
					// The processor is requested once for the whole count and passed to every load
					// added below.
					Processor processor = Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(this.SelectedAreaModelView.Area, ObjectType.MotorizedShadingLoad_DomainObject, null, this.LoadsCount.Value);

					DomainObjectModelViewBase loadMV = AddNewLoadWithLoadType(this.SelectedLoadType, processor: processor);
					if (loadMV is not null)
					{
						ZoneModelView zone = this.AllLoads.FirstOrDefault(load => load.LoadModelView == loadMV).ZonableModelView.AssociatedZone;
						if (zone is not null)
						{
							// User preference defaults are applied once, before the other members
							// join.
							zone.InitializeZoneWithUserPreferences();
						}
						// Counter starts at 1 because the first load exists already; for
						// LoadsCount 3 the loop runs for 1 and 2, giving three loads in total.
						for (int counter = 1; counter < this.LoadsCount; counter++)
						{
							AddNewLoadWithLoadType(this.SelectedLoadType, zoneToAssign: zone, processor: processor);
						}
						// The count resets to 1 for the next zone, and the published event carries
						// the index of the last load so the grid can bring it into view.
						this.LoadsCount = 1;
						this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.BringNewSwithLegIntoView, new object[] { this.AllLoads.Count - 1, 3 }));
					}
				}
				catch (PreValidationException ex)
				{
					this.MessageDialogService.ShowError(ex.Message);
				}
				catch (BelridorException ex)
				{
					this.MessageDialogService.ShowError(ex.Message);
				}
			}
		}

		/// <summary>
		/// IDataErrorInfo: there is never an object-level error.
		/// </summary>
		public string Error => null;

		/// <summary>
		/// Only LoadsCount is validated, and only for being null; an empty string tells WPF the
		/// column has no error.
		/// </summary>
		public string this[string columnName] => columnName is "LoadsCount" && !this.LoadsCount.HasValue ? languageManager.GetString(I18NStringKey.Isolated_Zone_Length_Validation_LoadCount, CultureInfo.CurrentCulture) : string.Empty;

		/// <summary>
		/// Reuses the load type of the last listed load that supports fixture editing, and passes
		/// its zonable so a smart lamp copies its fixture product type. With no such load, an
		/// IsRa3Project project gets an emitter; otherwise a Neutral switch leg is added and its
		/// fixture assignment returned. Any branch may return null.
		/// </summary>
		protected DomainObjectModelViewBase AddNewLoadWithPreviousLoadType(string propertyPath)
		{
			DomainObjectModelViewBase loadMV = null;
			ILoadViewModel lastLoad = FilteredLoadsList.LastOrDefault(load => load.IsLoadTypeSupportedOnEditFixture);
			if (lastLoad is not null)
			{
				loadMV = AddNewLoadWithLoadType(lastLoad.AssignedFixtureModelView.LoadType, propertyPath, previousZonable: lastLoad.ZonableModelView);
			}
			else if (this.IsRa3Project)
			{
				loadMV = AddNewLoadWithLoadType(LoadType.Emitter, propertyPath);
			}
			else
			{
				SwitchLegModelView switchLegModelView = AddNewSwitchlegWithPreviousLoadType(LoadType.Neutral, propertyPath);
				loadMV = switchLegModelView?.FixtureAssignmentModelView;
			}

			return loadMV;
		}

		/// <summary>
		/// Adds a load matching a chosen fixture, fixture group or neither. Returns null when the
		/// load is not created.
		/// </summary>
		private DomainObjectModelViewBase AddNewLoadWithFixture(object newFixture, string propertyPath)
		{
			if (newFixture is FixtureModelView fixtureModelView)
			{
				// For a stand-alone product, a phase control that does not fit the fixture's load
				// type is refused with an error, and nothing is added.
				if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct() && !PhaseControlHelper.CheckCompatiblityOfPhaseControlToLoadType(fixtureModelView.PhaseControl, fixtureModelView.LoadType))
				{
					this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrorForPhaseControlForStandAloneProcessor_EditFixture));
					return null;
				}
				// Smart lamp is tested before emitter, and each returns the model view the grid
				// rows are keyed by.
				if (fixtureModelView.LoadType.SupportsSmartLamp())
				{
					return SelectedAreaModelView.AddNewSmartLampModelView(fixtureModelView).EmitterModelView;
				}
				if (fixtureModelView.LoadType.SupportsEmitter())
				{
					return SelectedAreaModelView.AddNewEmitterModelView(fixtureModelView).FixtureAssignmentModelViewCollection.First();
				}

				return AddNewSwitchLegWithGivenLoadType(fixtureModelView.LoadType).FixtureAssignmentModelView;
			}
			else if (newFixture is FixtureGroupModelView fixtureGroupModelView)
			{
				// A fixture group is added with the load type of its first fixture, so the group
				// must hold at least one fixture.
				return this.AddNewSwitchLegWithGivenLoadType(fixtureGroupModelView.AssociatedFixtureModelViewCollection[0].LoadType).FixtureAssignmentModelView;
			}

			return this.AddNewLoadWithPreviousLoadType(propertyPath);
		}
		/// <summary>
		/// Creates one load of the given type and returns its grid model view, or null on failure.
		/// Smart lamp is tested first, then emitter, then switch leg. The processor is used only
		/// for smart lamps.
		/// </summary>
		private DomainObjectModelViewBase AddNewLoadWithLoadType(LoadType loadType, string propertyPath = null, IZonableModelView previousZonable = null, ZoneModelView zoneToAssign = null, Processor processor = null)
		{
			if (loadType.SupportsSmartLamp())
			{
				// The fixture product type comes from the first fixture of previousZonable when
				// one is given; otherwise the load type's default is used.
				SmartLampFixtureType fixtureProductType = previousZonable is not null ? previousZonable.GetAssociatedFixtures().First().FixtureProductType : loadType.DefaultSmartLampFixtureType();
				return this.AddNewSmartLamp(fixtureProductType, zoneToAssign, loadType, processor)?.EmitterModelView;
			}
			if (loadType.SupportsEmitter())
			{
				return (zoneToAssign is not null ? this.SelectedAreaModelView.AddNewEmitterModelView(string.Empty, zoneToAssign) : this.SelectedAreaModelView.AddNewEmitterModelView()).FixtureAssignmentModelViewCollection.First();
			}

			// With zoneToAssign the switch leg joins that zone; otherwise a fresh zone is made for
			// it.
			return (zoneToAssign is not null ? SwitchLegsViewModel.AddSwitchLegToZoneAndAssignLoad(loadType, zoneToAssign) : this.AddNewSwitchlegWithPreviousLoadType(loadType, propertyPath))?.FixtureAssignmentModelView;
		}

		/// <summary>
		/// Prevalidation failures are shown to the user and give null, which is why callers use
		/// null-conditional access on the result.
		/// </summary>
		private SmartLampModelView AddNewSmartLamp(SmartLampFixtureType fixtureProductType, ZoneModelView zoneToAssign, LoadType loadType, Processor processor = null)
		{
			SmartLampModelView smartLampModelView = null;
			try
			{
				if (zoneToAssign is not null)
				{
					smartLampModelView = this.SelectedAreaModelView.AddNewSmartLampModelView(fixtureProductType, zoneToAssign, loadType, processor);
				}
				else
				{
					smartLampModelView = this.SelectedAreaModelView.AddNewSmartLampModelView(fixtureProductType, loadType, processor);
				}
			}
			catch (PreValidationException ex)
			{
				this.MessageDialogService.ShowError(ex.Message);
			}

			return smartLampModelView;
		}

		/// <summary>
		/// Always creates a fresh zone, then adds a switch leg to it.
		/// </summary>
		private SwitchLegModelView AddNewSwitchlegWithPreviousLoadType(LoadType loadType, string propertyPath)
		{
			SwitchLegModelView switchLegModelView = null;
			ZoneModelView zoneModelView = null;
			try
			{
				zoneModelView = this.selectedAreaModelView.AddNewZoneModelView();
				// For a VoltageCompensation or PhaseControl edit on a Neutral or non-adaptive load
				// type, the leg is added with AddNewSwitchLegAndAssign, without passing the load
				// type; every other case assigns the load type.
				if (propertyPath == "VoltageCompensation" || propertyPath == "PhaseControl")
				{
					if (loadType == LoadType.Neutral || loadType.IsNonAdaptiveLoadType())
						switchLegModelView = zoneModelView.AddNewSwitchLegAndAssign();
					else
						switchLegModelView = SwitchLegsViewModel.AddSwitchLegToZoneAndAssignLoad(loadType, zoneModelView);
				}
				else
				{
					switchLegModelView = SwitchLegsViewModel.AddSwitchLegToZoneAndAssignLoad(loadType, zoneModelView);
				}
			}
			catch (PreValidationException ex)
			{
				this.MessageDialogService.ShowError(ex.Message);
			}
			finally
			{
				// If the add failed and the new zone is still empty, the zone is deleted, so no
				// zone without members is left behind.
				if (zoneModelView is not null && zoneModelView.AssociatedZonableModelViewCollection.Count == 0)
				{
					zoneModelView.Delete();
				}
			}
			return switchLegModelView;
		}
		/// <summary>
		/// Adds a load to the zone with the load type of its last member and returns the new load's
		/// view model. Returns null when the zone is empty or that type is a shade type.
		/// </summary>
		protected ILoadViewModel AssignNewLoadToZoneWithLoadTypeOfPreviousZonable(ZoneModelView zoneModelView)
		{
			ILoadViewModel loadViewModel = null;
			IZonableModelView lastLoadInZone = zoneModelView.AssociatedZonableModelViewCollection.LastOrDefault();
			if (lastLoadInZone is not null)
			{
				LoadType loadType = lastLoadInZone.GetAssociatedFixtures().First().LoadType;
				if (!loadType.IsShadeLoadType())
				{
					DomainObjectModelViewBase loadMV = AddNewLoadWithLoadType(loadType, previousZonable: lastLoadInZone, zoneToAssign: zoneModelView);
					loadViewModel = this.AllLoads.FirstOrDefault(load => load.LoadModelView == loadMV);
				}
			}
			return loadViewModel;
		}
		protected virtual bool CanExecuteCutCopyDuplicateDeleteLoad(object parameter) => parameter is ILoadViewModel || this.SelectedLoadViewModel is not null;
		/// <summary>
		/// The command parameter wins over the current selection. A load without a zone, or one
		/// zone member among several, is deleted on its own after CheckIfCanBeDeleted. The last
		/// member of a zone instead removes the whole zone after confirmation, keeping the rule
		/// that a zone never has zero members.
		/// </summary>
		protected virtual void DeleteLoad(object parameter)
		{
			ILoadViewModel selectedLoad = parameter as ILoadViewModel;
			if (selectedLoad is null)
			{
				selectedLoad = this.SelectedLoadViewModel;
			}
			if (selectedLoad is not null)
			{
				ZoneModelView zoneModelView = selectedLoad.ZonableModelView.AssociatedZone;
				// quick sanity check. We do not allow a zone with 0 members. That is a sure sign of bugs.
				if (zoneModelView is null || zoneModelView.AssociatedZonableModelViewCollection.Count > 1)
				{
					// The parent of the load model view, not the load model view itself, is
					// deleted.
					DomainObjectModelViewBase modelView = selectedLoad.LoadModelView.ParentModelView;
					if (this.CheckIfCanBeDeleted(modelView))
					{
						modelView.Delete();
						if (zoneModelView is not null)
						{
							// The zone's derived name and levels depend on its members, so they
							// are refreshed after a member is gone.
							zoneModelView.OnPropertyChanged("ZoneNameWithLoadName");
							zoneModelView.OnPropertyChanged("EmergencyLevel");
							zoneModelView.OnPropertyChanged("NightlightLevel");
						}
					}
				}
				else
				{
					if (this.MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.AreYouSureYouWantToDeleteSwitchleg, zoneModelView.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
					{
						zoneModelView.DeleteZoneAndAssociatedZonables();
					}
				}
			}
		}
		/// <summary>
		/// Asks exactly one question and returns the answer. An activated smart lamp, or a zonable
		/// whose controller device is activated and whose fixture controller passes
		/// IsClearConnectTypeXDevice, gets the activity-loss warning and needs Continue. Every
		/// other load gets the plain delete confirmation and needs Delete.
		/// </summary>
		private bool CheckIfCanBeDeleted(DomainObjectModelViewBase modelView)
		{
			// For AAIO device to get switchleg ASBO warning and ignore
			bool shouldBeDeleted = true;
			bool isSwitchLegAAIO = false;
			IZonableModelView selectedLoadModelView = modelView as IZonableModelView;
			SmartLampModelView selectedSmartlampModelView = modelView as SmartLampModelView;
			ModelInfo fixtureConTollerModelInfo = selectedLoadModelView?.AssignedFixtureModelView.FixtureControllerModelInfo;
			var modelViewController = selectedLoadModelView?.ZonableControllerModelView?.DeviceModelView;
			if ((selectedSmartlampModelView is not null && selectedSmartlampModelView.IsActivated) || (modelViewController?.IsActivated == true && fixtureConTollerModelInfo is not null && fixtureConTollerModelInfo.IsClearConnectTypeXDevice()))
			{
				// Handle Clear Connect Processor message flow
				shouldBeDeleted = this.MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.CC_RA3_DeviceActivityLoss_Context), languageManager.GetString(I18NStringKey.ASBO_Continue), CustomDialogProminentButton.Second, CustomDialogIcons.Warning) == CustomDialogResults.Continue;
				isSwitchLegAAIO = true;
			}
			if (!isSwitchLegAAIO)
			{
				shouldBeDeleted = this.MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.AreYouSureToDeleteFixture, modelView.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete;
			}

			return shouldBeDeleted;
		}
		/// <summary>
		/// Cut and copy differ only in the flag passed to SetClipboardData.
		/// </summary>
		protected virtual void CutLoad(object parameter) => this.SetClipboardData(parameter, true);
		protected virtual void CopyLoad(object parameter) => this.SetClipboardData(parameter, false);
		/// <summary>
		/// Zone pasting is checked first; otherwise paste is enabled only for a zonable or smart
		/// lamp put on the clipboard from this same UI context.
		/// </summary>
		protected virtual bool CanExecutePaste(object parameter)
		{
			bool canExecute = this.CanExecutePasteZone(parameter);
			if(!canExecute && Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext)
			{
				if(Singleton<Clipboard>.Instance.CurrentClipboardObject is IZonableModelView || Singleton<Clipboard>.Instance.CurrentClipboardObject is SmartLampModelView)
				{
					canExecute = true;
				}
			}
			
			return canExecute;
		}
		/// <summary>
		/// Dispatches on the clipboard object: zone, then zonable, then smart lamp. Only a zone
		/// paste asks for excluded-area consent here.
		/// </summary>
		protected virtual void Paste(object parameter)
		{
			try
			{
				// The in-progress flag is cleared in finally, so it is reset after an early return
				// or a prevalidation error as well.
				ProjectModelView.PasteCommandInProgress = true;
				if (this.SelectedAreaModelView is not null)
				{
					IZonableModelView zonableToPaste = Singleton<Clipboard>.Instance.CurrentClipboardObject as IZonableModelView;
					SmartLampModelView smartlampToPaste = Singleton<Clipboard>.Instance.CurrentClipboardObject as SmartLampModelView;
					ZoneModelView zoneToPaste = Singleton<Clipboard>.Instance.CurrentClipboardObject as ZoneModelView;
					if (zoneToPaste is not null)
					{
						if (this.SelectedAreaModelView.IsAreaExcludedFromVue() && ExcludedAreaFromVueHelper.IsLoadTypeControllable(zoneToPaste.LoadType) && !ExcludedAreaFromVueHelper.GetUserResponse())
						{
							return;
						}

						PasteZone(parameter);
					}
					else if (zonableToPaste is not null)
					{
						this.PasteZonable(zonableToPaste, this.SelectedAreaModelView);
					}
					else if (smartlampToPaste is not null)
					{
						this.PasteSmartLamp(smartlampToPaste, this.SelectedAreaModelView);
					}
				}
			}
			catch (PreValidationException ex)
			{
				this.MessageDialogService.ShowError(ex.Message);
			}
			finally
			{
				ProjectModelView.PasteCommandInProgress = false;
			}
		}
		/// <summary>
		/// Zonable load types move into a zone through MoveZonablesToZone; any other type is moved
		/// as a switch leg.
		/// </summary>
		protected virtual void MoveZonableModelView(IZonableModelView cutZonable)
		{
			if (cutZonable.GetAssociatedFixtures().First().LoadType.DoesLoadTypeSupportZoning())
			{
				this.SelectedAreaModelView.MoveZonablesToZone(new List<IZonableModelView>() { cutZonable }, null);
			}
			else
			{
				this.SelectedAreaModelView.MoveSwitchLeg(cutZonable as SwitchLegModelView);
			}
		}
		/// <summary>
		/// A cut item is moved instead of copied, and the clipboard is cleared after the move. A
		/// copied switch leg goes through PasteCopiedSwitchLeg; any other zonable is pasted as an
		/// emitter.
		/// </summary>
		protected void PasteZonable(IZonableModelView zonable, AreaModelView areaModelView)
		{
			ProjectModelView.PasteCommandInProgress = true;
			if (zonable.IsCut[this.UIContext])
			{
				this.MoveZonableModelView(zonable);
				Singleton<Clipboard>.Instance.ClearClipboard();
				return;
			}
			if (zonable is SwitchLegModelView copiedSwitchLeg)
			{
				PasteCopiedSwitchLeg(copiedSwitchLeg, areaModelView);
			}
			else
			{
				areaModelView.PasteAreaChild(zonable as EmitterModelView);
			}
		}

		/// <summary>
		/// When the pasted leg's load type supports zoning but the result has no zone, a zone is
		/// created for it on demand. The finally block deletes that zone if the assignment left it
		/// empty.
		/// </summary>
		protected virtual void PasteCopiedSwitchLeg(SwitchLegModelView switchLegToPaste, AreaModelView areaModelView)
		{
			ZoneModelView zoneToCreateOnDemand = null;
			try
			{
				SwitchLegModelView result = areaModelView.PasteSwitchLeg(switchLegToPaste);
				if (switchLegToPaste.LoadType.DoesLoadTypeSupportZoning() && result.AssociatedZone is null)
				{
					zoneToCreateOnDemand = areaModelView.AddNewZoneModelView();
					zoneToCreateOnDemand?.AssignSwitchLeg(result);
				}
			}
			finally
			{
				if (zoneToCreateOnDemand is not null && zoneToCreateOnDemand.AssociatedZonableModelViewCollection.Count == 0)
				{
					zoneToCreateOnDemand.Delete();
				}
			}
		}

		/// <summary>
		/// Same cut-or-copy split as for zonables: a cut lamp is moved as a one-element sequence
		/// and the clipboard is cleared; a copied lamp is pasted.
		/// </summary>
		protected void PasteSmartLamp(SmartLampModelView smartLampToPaste, AreaModelView areaModelView)
		{
			if (smartLampToPaste.IsCut[this.UIContext])
			{
				areaModelView.MoveSmartLamps(Enumerable.Repeat(smartLampToPaste, 1));
				Singleton<Clipboard>.Instance.ClearClipboard();
				return;
			}
			areaModelView.PasteSmartLamp(smartLampToPaste);
		}
	}
}
