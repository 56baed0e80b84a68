/*
 * Presents, for the selected rentable space, one list of time-ranged scene criteria per supported
 * presence detection event type, and lets the user add or delete them through two commands. The
 * map of event type to criteria view models is rebuilt from the domain objects whenever the space,
 * the program action or the enabled state changes. Each edit follows the same path. The domain
 * criteria are changed while autosave is off, the list is re-sorted by start time, and each
 * criterion's end is set to its successor's start. The last criterion wraps to the first, so the
 * ranges form one continuous cycle. Any failure falls back to the default time ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	[BelridorLogging]
	public class PresenceDetectionRightViewModel : DefaultDefineProgramViewModel
	{
		/// <summary>
		/// Bound to AddNewRentableSpaceProgrammingCriteria; the command parameter must be a
		/// PresenceDetectionProgrammingType or the call does nothing.
		/// </summary>
		public ICommand AddNewRentableSpaceProgrammingCriteriaCommand { get; set; }
		/// <summary>
		/// Bound to DeleteRentableSpaceProgrammingCriteria; the command parameter must be the
		/// RSProgrammingCriteriaViewModel to remove.
		/// </summary>
		public ICommand DeleteRentableSpaceProgrammingCriteriaCommand { get; set; }

		// List of PresenceDetectionProgrammingTypes that are currently supported by the project
		// and will be displayed on the UI
		public List<PresenceDetectionProgrammingType> PresenceDetectionProgrammingTypeList
		{
			get
			{
				// The project is fetched once per read, outside the filter, and the list is
				// rebuilt on every get.
				Project project = Project.Fetch();
				return PresenceDetectionProgrammingType.GetValues()
					.Where(type => project.IsPresenceDetectionProgrammingTypeSupported(type))
					.ToList<PresenceDetectionProgrammingType>();
			}
		}

		// List of Preset objects that is referenced by each RSProgrammingCriteriaViewModel in the UI.
		public IEnumerable<Preset> SharedPresetList
		{
			get
			{
				IEnumerable<Preset> scenes = null;
				if (!ProjectModelView.IsProjectNull)
				{
					// Projects each shared preset model view to its Preset; this stays null when
					// no project is loaded.
					scenes = ProjectModelView.GetInstance.RootAreaModelView.SharedPresetModelViewCollection.Select(p => p.Preset);
				}

				return scenes;
			}
		}

		// PresenceDetectionProgrammingType to list of RSProgrammingCriteriaViewModels map
		// Will be displayed on the UI using a DataTemplateSelector
		public ObservableDictionary<PresenceDetectionProgrammingType, List<RSProgrammingCriteriaViewModel>> ProgrammingTypeToCriteriaViewModelMap
		{
			// Exposes the private map itself, so bindings see the same instance that the rebuild
			// and sort methods mutate.
			get { return programmingTypeToCriteriaViewModelMap; }
		}

		// The current RentableSpace selected in the UI.
		public RentableSpace SelectedRentableSpace
		{
			get
			{
				return selectedRentableSpace;
			}
			set
			{
				// Setting the same space again does nothing, so the map is rebuilt and its view
				// models disposed only on a real change.
				if (selectedRentableSpace != value)
				{
					selectedRentableSpace = value;
					RaisePropertyChangedEvent(nameof(IsPresenceDetectionEnabled));
					UpdateProgrammingTypeToCriteriaViewModelMap();
				}
			}
		}

		public bool IsPresenceDetectionEnabled => SelectedRentableSpace?.IsPresenceDetectionEnabled ?? false;
		private static ILogger<PresenceDetectionRightViewModel> Log => BelridorLogging<PresenceDetectionRightViewModel>.Log;

		// Maximum number of criteria allowed per PresenceDetectionProgrammingType
		// based on the value of the "PresenceDetectionAdditionalCriteria" Feature Flag.
		public int MaxProgrammingCriteriaForProgrammingType
		{
			get
			{
				if (maxProgrammingCriteriaForProgrammingType == null)
				{
					// Evaluated once and cached in the nullable field, so the feature flag is read
					// only on first access for this instance; with the flag off, each event type
					// allows a single criterion.
					maxProgrammingCriteriaForProgrammingType = FeatureFlagType.PresenceDetectionAdditionalCriteria.IsFeatureFlagEnabled()
						? RentableSpaceProgrammingCriteriaList.MAX_PROGRAMMING_CRITERIA_FOR_PROGRAMMING_TYPE
						: 1;
				}

				return maxProgrammingCriteriaForProgrammingType.Value;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			// Marks this view model as the presence detection program action after the base setup
			// has run.
			currentProgramAction = ProgramAction.PresenceDetection;
		}

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();

			// Configure add / delete commands.
			AddNewRentableSpaceProgrammingCriteriaCommand = new DelegateCommand<object>(AddNewRentableSpaceProgrammingCriteria);
			DeleteRentableSpaceProgrammingCriteriaCommand = new DelegateCommand<object>(DeleteRentableSpaceProgrammingCriteria);
		}

		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			// Reacts only to property updates in the presence detection UI context whose payload
			// is the string name of IsPresenceDetectionEnabled.
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnIsPresenceDetectionEnabledChanged,
				UICommunicationType.PropertyUpdate,
				(args) => args.UIContext == QuantumResiUIContext.PresenceDetectionProgramming
						  && args.Data as string == nameof(IsPresenceDetectionEnabled));
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCriteriaTimeChanged, QuantumResiUICommunicationType.PresenceDetectionProgrammingCriteriaTimeChange);
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCriteriaTimeStandardChanged, QuantumResiUICommunicationType.PresenceDetectionProgrammingCriteriaTimeStandardChange);
		}

		protected override void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
		{
			// Handles the switch to presence detection before passing the event to the base class.
			if (eventArgs.Data == ProgramAction.PresenceDetection)
			{
				OnProgramActionChangedToPD(eventArgs);
			}

			base.OnProgramActionChanged(eventArgs);
		}

		protected override void OnObjectSelected(UIEventArgs eventArguments)
		{
			// Only a RentableSpace selected in the presence detection context changes the selected
			// space; every selection still reaches the base class.
			if (eventArguments.UIContext == QuantumResiUIContext.PresenceDetectionProgramming
				&& eventArguments.Data is RentableSpace)
			{
				OnSelectedRentableSpaceChanged(eventArguments);
			}

			base.OnObjectSelected(eventArguments);
		}

		protected override void OnDispose()
		{
			base.OnDispose();
			programmingTypeToCriteriaViewModelMap.Clear();
		}

		// Sorts the ProgrammingCriteria List for the given PresenceDetectionProgrammingType
		// and update the criteria TimeOfDayStartTime and TimeOfDayStartOffsetTime so that the
		// list is sequential(i.e each criteria timing matches its predecessor)
		private void SortProgrammingCriteriaList(PresenceDetectionProgrammingType progType)
		{
			List<RSProgrammingCriteriaViewModel> sortedCriteriaList = GetSortedCriteriaVMList(progType);

			// Autosave stays off while criteria end times are rewritten one by one, and the
			// finally block turns it back on even if a sync throws.
			AutoSaveManager.Instance.Disable();
			try
			{
				// sequentially set the previous criteria end time (and offset) to the next criteria start time (and offset)
				foreach (var criteriaVM in sortedCriteriaList)
				{
					// Because GetPreviousCriteria wraps around, the first criterion's predecessor
					// is the last one. For starts [A 6:00, B 12:00, C 18:00], C ends at 6:00, A at
					// 12:00 and B at 18:00.
					SyncPreviousCriteriaTiming(GetPreviousCriteria(sortedCriteriaList, criteriaVM), criteriaVM.RentableSpaceProgrammingCriteria);
				}
			}
			catch
			{
				Log.LogError("myRoomXC | Error sorting programming criteria list for {ProgrammingType}. Setting to default values.", progType);
				// Any failure while syncing resets this event type to default ranges, and
				// SetProgrammingCriteriaListDefaults runs this sort again afterwards.
				SetProgrammingCriteriaListDefaults(progType, TimeStandard.Standard);
			}
			finally
			{
				AutoSaveManager.Instance.Enable();
			}

			// Replaces the map entry with a new sorted list and raises the change, so the UI shows
			// the start-time order.
			programmingTypeToCriteriaViewModelMap[progType] = sortedCriteriaList;
			RaisePropertyChangedEvent(nameof(ProgrammingTypeToCriteriaViewModelMap));
		}

		// Adds the new criteria to the criteria list based on the given PresenceDetectionProgrammingType
		// New criteria's timings are set based on the criteria timing before and after the new criteria
		// The list is then sorted to be sequential using the SortProgrammingCriteriaList function
		// The previous criteria end time = new criteria start time
		// The new criteria end time = next criteria start time
		private void AddToProgrammingCriteriaList(RentableSpaceProgrammingCriteria newCriteria)
		{
			RSProgrammingCriteriaViewModel newCriteriaVM = new RSProgrammingCriteriaViewModel(newCriteria);
			
			// Add to map
			AddCriteriaToMap(newCriteriaVM);

			var criteriaList = programmingTypeToCriteriaViewModelMap[newCriteria.GuestPresenceDetectionProgrammingType];

			// Handle new criteria when list is empty (count = 1) or previous new criteria + default list (count = 2)
			if (programmingTypeToCriteriaViewModelMap[newCriteria.GuestPresenceDetectionProgrammingType]?.Count <= 2)
			{
				SetProgrammingCriteriaListDefaults(newCriteria.GuestPresenceDetectionProgrammingType, TimeStandard.Standard);
			}
			else // Add new criteria and sync timings
			{
				// As the last entry, the new criterion's previous is the former last entry, and
				// its next wraps to index 0. With [A, B, C] plus new D, the previous is C and the
				// next is A.
				RentableSpaceProgrammingCriteria previousCriteria = GetPreviousCriteria(criteriaList, newCriteriaVM);
				RentableSpaceProgrammingCriteria nextCriteria = GetNextCriteria(criteriaList, newCriteriaVM);

				// The new start is derived from the previous criterion by
				// RentableSpaceProgrammingCriteriaList; either value may be null.
				int? prevCriteriaTimeOfDay = RentableSpaceProgrammingCriteriaList.GetNextStartTimeOfDay(previousCriteria);
				int? prevCriteriaTimeOfDayOffset = RentableSpaceProgrammingCriteriaList.GetNextStartTimeOffset(previousCriteria);
				try
				{
					newCriteria.UpdateProgrammingCriteriaTime(CriteriaTimeRange.StartTime, prevCriteriaTimeOfDay, prevCriteriaTimeOfDayOffset);
				}
				catch (PreValidationException e)
				{
					// A start the domain rejects rolls the addition back. The view model leaves
					// the list, the domain criterion is deleted and the view model is disposed
					// before returning, so the map is not rebuilt.
					Log.LogError(e,
						"myRoomXC | Error setting start time. Deleting RentableSpaceProgrammingCriteria ID: {CriteriaId}",
						newCriteria.Id);
					MessageDialogService.ShowError("Cannot add a new scene with a start time later than 11:59 PM. Please"
						+ " update last time range and try again.");
					criteriaList.Remove(newCriteriaVM);
					newCriteria.Delete();
					newCriteriaVM.Dispose();
					return;
				}

				// Closes both gaps. The previous criterion now ends at the new start, and the new
				// criterion ends at the next criterion's start.
				SyncPreviousCriteriaTiming(previousCriteria, newCriteria);
				SyncPreviousCriteriaTiming(newCriteria, nextCriteria);
			}

			// Update Map
			UpdateProgrammingTypeToCriteriaViewModelMap();
		}

		// Updates the PresenceDetectionProgrammingType to Criteria List Map using the existing
		// RentableSpaceProgrammingCriteria from the current selected RentableSpace
		private void UpdateProgrammingTypeToCriteriaViewModelMap()
		{
			// clear entries
			foreach (var list in programmingTypeToCriteriaViewModelMap.Values)
			{
				// Old view models are disposed before the map is emptied, because every rebuild
				// creates new ones.
				list.ForEach(vm => vm.Dispose());
				list.Clear();
			}

			programmingTypeToCriteriaViewModelMap.Clear();

			// populate the map with the current RentableSpace
			// fill the map with only supported PresenceDetectionProgrammingTypes
			foreach (var presenceDetectionProgType in PresenceDetectionProgrammingType.GetValues()
				.Where(progType => Project.Fetch().IsPresenceDetectionProgrammingTypeSupported(progType)))
			{
				// Every supported type gets a list, even an empty one, so indexer lookups such as
				// the count check in AddNewRentableSpaceProgrammingCriteria find a key.
				programmingTypeToCriteriaViewModelMap.Add(presenceDetectionProgType, new List<RSProgrammingCriteriaViewModel>());
			}

			// populate the criteria lists for each PresenceDetectionProgrammingType
			if (SelectedRentableSpace != null)
			{
				foreach (var criteria in SelectedRentableSpace.GetChildRentableSpaceProgrammingCriteria()
					.Where(c => !c.IsDeleted)
					.OrderBy(c => c.TimeOfDayStartTime)
					.ThenBy(c => c.TimeOfDayStartOffset))
				{
					AddCriteriaToMap(new RSProgrammingCriteriaViewModel(criteria));
				}
			}

			RaisePropertyChangedEvent(nameof(ProgrammingTypeToCriteriaViewModelMap));
		}

		// Adds a new RentableSpaceProgrammingCriteria to the current selected RentableSpace based on a supplied
		// PresenceDetectionProgrammingType (i.e AddNewRentableSpaceProgrammingCriteria(PresenceDetectionProgrammingType.Occupied))
		// also adds the ViewModel version of the criteria to the criteria list under the corresponding PresenceDetectionProgrammingType.
		// New criteria is created with a preset of the first Shared Preset/Scene available.
		private void AddNewRentableSpaceProgrammingCriteria(object obj)
		{
			// A new criterion needs a shared scene to point at, so without one a modal dialog is
			// shown and nothing is created.
			if (!SharedPresetList.Any())
			{
				string content = languageManager.GetString(I18NStringKey.NoSharedSceneAlertInDevicePreset); // No shared scene in the device preset text
				DialogHandle dialogHandle = PrepareDialog("NoSharedSceneAlertInDevicePresetKey");
				ShowViewAsModalDialog(dialogHandle, content);
				return;
			}

			if (obj is PresenceDetectionProgrammingType progType)
			{
				// The count includes every entry for this type; with the flag off the maximum is
				// 1, so a second add is refused.
				if (ProgrammingTypeToCriteriaViewModelMap[progType].Count >= MaxProgrammingCriteriaForProgrammingType)
				{
					MessageDialogService.ShowError($"A maximum of {MaxProgrammingCriteriaForProgrammingType}" +
						" shared scenes can be configured per presence detection event type.");
					return;
				}

				AutoSaveManager.Instance.Disable();
				RentableSpaceProgrammingCriteria newCriteria = null;
				try
				{
					// The domain criterion is created on the selected space first, then given the
					// first shared preset, and only then wrapped and placed in the list.
					newCriteria = selectedRentableSpace.AddNewRentableSpaceProgrammingCriteria(progType);
					newCriteria.SingleActionProgrammingModel.PresetContainer.Preset = SharedPresetList.First();
					Log.LogInformation(
						"myRoomXC | Added new RentableSpaceProgrammingCriteria using PresenceDetectionProgrammingType: {ProgrammingType} and Preset {Preset}",
						progType, SharedPresetList.First());
					AddToProgrammingCriteriaList(newCriteria);
				}
				catch (PreValidationException e)
				{
					Log.LogError(e, "myRoomXC | Error in adding new RentableSpaceProgrammingCriteria using PresenceDetectionProgrammingType: {ProgrammingType}",
						progType);
				}
				finally
				{
					AutoSaveManager.Instance.Enable();
				}
			}
		}

		// Deletes the given RentableSpaceProgrammingCriteria to the current selected RentableSpace
		// also removes the corresponding entry in the PresenceDetectionProgrammingType to criteria list map.
		private void DeleteRentableSpaceProgrammingCriteria(object obj)
		{
			if (obj is RSProgrammingCriteriaViewModel viewModel)
			{
				// Autosave is turned off for the whole delete and turned back on at the end of
				// this block.
				AutoSaveManager.Instance.Disable();

				PresenceDetectionProgrammingType progType = viewModel.RentableSpaceProgrammingCriteria.GuestPresenceDetectionProgrammingType;

				List<RSProgrammingCriteriaViewModel> criteriaList = programmingTypeToCriteriaViewModelMap[progType];
				// The neighbours are looked up before the removal below, because IndexOf would
				// return -1 afterwards. For [A, B, C], deleting B gives previous A and next C.
				RentableSpaceProgrammingCriteria previousCriteria = GetPreviousCriteria(criteriaList, viewModel);
				RentableSpaceProgrammingCriteria nextCriteria = GetNextCriteria(criteriaList, viewModel);

				// Remove criteria from list.
				criteriaList.Remove(viewModel);

				// If last PD criteria, reset defaults. Else just sync timings.
				if (criteriaList.Count >= 2 && previousCriteria != null && nextCriteria != null)
				{
					SyncPreviousCriteriaTiming(previousCriteria, nextCriteria);
				}
				else
				{
					SetProgrammingCriteriaListDefaults(progType, TimeStandard.Standard);
				}

				// Delete criteria.
				Log.LogInformation("myRoomXC | Deleting RentableSpaceProgrammingCriteria using PresenceDetectionProgrammingType: {ProgrammingType} and ID {CriteriaId}",
					progType, viewModel.RentableSpaceProgrammingCriteria.Id);
				// The domain criterion is deleted only after the remaining timings are settled,
				// and the map is then rebuilt from the domain.
				viewModel.RentableSpaceProgrammingCriteria.Delete();

				viewModel.Dispose();
				UpdateProgrammingTypeToCriteriaViewModelMap();

				AutoSaveManager.Instance.Enable();
			}
		}

		// Sets or Updates the list of RentableSpaceProgrammingCriteria based on a PresenceDetectionProgrammingType
		// with default list values.
		private void SetProgrammingCriteriaListDefaults(PresenceDetectionProgrammingType progType, TimeStandard timeStandard)
		{
			var criteriaVMList = GetSortedCriteriaVMList(progType);
			// The default ranges are applied to the domain criteria in start-time order; the
			// re-sort below then chains the end times and refreshes the map entry.
			RentableSpaceProgrammingCriteriaList.SetProgrammingCriteriaListDefaults(
				criteriaVMList.Select(c => c.RentableSpaceProgrammingCriteria).ToList(), timeStandard);
			SortProgrammingCriteriaList(progType);
		}

		private List<RSProgrammingCriteriaViewModel> GetSortedCriteriaVMList(PresenceDetectionProgrammingType progType)
		{
			// Returns a new list without deleted criteria, ordered by start time and then offset;
			// the list in the map is not reordered.
			return programmingTypeToCriteriaViewModelMap[progType]
			.Where(c => !c.RentableSpaceProgrammingCriteria.IsDeleted)
			.OrderBy(c => c.RentableSpaceProgrammingCriteria.TimeOfDayStartTime)
			.ThenBy(c => c.RentableSpaceProgrammingCriteria.TimeOfDayStartOffset)
			.ToList();
		}
		#region Functions to Get Previous Criteria
		private static RentableSpaceProgrammingCriteria GetPreviousCriteria(List<RSProgrammingCriteriaViewModel> criteriaList, RSProgrammingCriteriaViewModel criteria)
		{
			int currentIndex = criteriaList.IndexOf(criteria);
			// Index 0 wraps to the last element; in a one-item list the item is its own previous.
			int previousIndex = currentIndex > 0 ? currentIndex - 1 : criteriaList.Count - 1;
			RentableSpaceProgrammingCriteria previousCriteria = null;
			// An item not found in the list yields null, and the failure is logged.
			if (currentIndex > -1)
			{
				previousCriteria = criteriaList[previousIndex].RentableSpaceProgrammingCriteria;
			}
			else
			{
				Log.LogError(
						"myRoomXC | Cannot get previous criteria. Programming type: {ProgrammingType} Current index: {CurrentIndex} Previous: {PreviousIndex}",
						criteriaList.FirstOrDefault()?.RentableSpaceProgrammingCriteria.GuestPresenceDetectionProgrammingType,
						currentIndex,
						previousIndex);
			}

			return previousCriteria;
		}

		private static RentableSpaceProgrammingCriteria GetNextCriteria(List<RSProgrammingCriteriaViewModel> criteriaList, RSProgrammingCriteriaViewModel criteria)
		{
			int currentIndex = criteriaList.IndexOf(criteria);
			// The last index wraps to 0, matching the cyclic chain used by the sort; in a one-item
			// list the item is its own next.
			int nextIndex = currentIndex < criteriaList.Count - 1 ? currentIndex + 1 : 0;
			RentableSpaceProgrammingCriteria nextCriteria = null;
			if (currentIndex > -1)
			{
				nextCriteria = criteriaList[nextIndex].RentableSpaceProgrammingCriteria;
			}
			else
			{
				Log.LogError(
						"myRoomXC | Cannot get next criteria. Programming type: {ProgrammingType} Current index: {CurrentIndex} Next: {NextIndex}",
						criteriaList.FirstOrDefault()?.RentableSpaceProgrammingCriteria.GuestPresenceDetectionProgrammingType,
						currentIndex,
						nextIndex);
			}

			return nextCriteria;
		}
		#endregion

		private void SyncPreviousCriteriaTiming(RentableSpaceProgrammingCriteria criteria1, RentableSpaceProgrammingCriteria criteria2)
		{
			// The first argument is the earlier criterion. Its end time and offset become the
			// second criterion's start time and offset.
			criteria1.UpdateProgrammingCriteriaTime(CriteriaTimeRange.EndTime,
				criteria2.TimeOfDayStartTime,
				criteria2.TimeOfDayStartOffset);
		}

		private void AddCriteriaToMap(RSProgrammingCriteriaViewModel newCriteriaVM)
		{
			var progType = newCriteriaVM.RentableSpaceProgrammingCriteria.GuestPresenceDetectionProgrammingType;
			// New entries are appended without sorting. A type missing from the map is added only
			// if the project supports it; otherwise the view model goes into no list and an error
			// is logged.
			if (programmingTypeToCriteriaViewModelMap.TryGetValue(progType, out var vmCriteriaList))
			{
				vmCriteriaList.Add(newCriteriaVM);
			}
			else if (Project.Fetch().IsPresenceDetectionProgrammingTypeSupported(progType))
			{
				programmingTypeToCriteriaViewModelMap.Add(progType, new List<RSProgrammingCriteriaViewModel>() { newCriteriaVM });
			}
			else
			{
				Log.LogError(
				"myRoomXC | Cannot add unsupported programming type to programmingTypeToCriteriaViewModelMap. Programming type: {ProgrammingType}",
				progType);
			}
		}

		private void OnSelectedRentableSpaceChanged(UIEventArgs args)
		{
			// A non-RentableSpace payload would give null here, but OnObjectSelected only forwards
			// RentableSpace data.
			SelectedRentableSpace = args.Data as RentableSpace;
		}

		private void OnProgramActionChangedToPD(UIEventArgs<ProgramAction> args)
		{
			// The shared preset list is re-raised before the rebuild, since scenes may have
			// changed while another program action was active.
			RaisePropertyChangedEvent(nameof(SharedPresetList));
			UpdateProgrammingTypeToCriteriaViewModelMap();
		}

		private void OnIsPresenceDetectionEnabledChanged(UIEventArgs args)
		{
			RaisePropertyChangedEvent(nameof(IsPresenceDetectionEnabled));
			UpdateProgrammingTypeToCriteriaViewModelMap();
			RaisePropertyChangedEvent(nameof(SharedPresetList));
		}

		private void OnCriteriaTimeChanged(UICommunicationEventArgs args)
		{
			// The payload must be a tuple of criterion, start time and start offset; any other
			// type makes this cast throw.
			Tuple<RentableSpaceProgrammingCriteria, int, int> updatedCriteriaInfo = (Tuple<RentableSpaceProgrammingCriteria, int, int>)args.Data;
			RentableSpaceProgrammingCriteria updatedCriteria = updatedCriteriaInfo.Item1;
			int newTimeOfDay = updatedCriteriaInfo.Item2;
			int newTimeOfDayOffset = updatedCriteriaInfo.Item3;
			// Only the start is set here; the re-sort below recomputes every end time, including
			// the one before this criterion.
			updatedCriteria.UpdateProgrammingCriteriaTime(CriteriaTimeRange.StartTime, newTimeOfDay, newTimeOfDayOffset);
			Log.LogInformation(
					   "myRoomXC | Criteria time changed. ID: {CriteriaId} TimeOfDay: {TimeOfDay} Offset: {Offset}",
					   updatedCriteria.Id, updatedCriteria.TimeOfDayStartTime, updatedCriteria.TimeOfDayStartOffset);
			SortProgrammingCriteriaList(updatedCriteria.GuestPresenceDetectionProgrammingType);
		}

		private void OnCriteriaTimeStandardChanged(UICommunicationEventArgs args)
		{
			Tuple<PresenceDetectionProgrammingType, TimeStandard> updatedTimeStandardInfo = (Tuple<PresenceDetectionProgrammingType, TimeStandard>)args.Data;
			PresenceDetectionProgrammingType progType = updatedTimeStandardInfo.Item1;
			TimeStandard currentTimeStandard = updatedTimeStandardInfo.Item2;
			// The defaults for the chosen time standard are applied and sorted first. The explicit
			// sort that follows chains the same list a second time.
			SetProgrammingCriteriaListDefaults(progType, currentTimeStandard);
			Log.LogInformation(
					   "myRoomXC | Time standard changed to {TimeStandard} for programming type {ProgrammingType}",
					   currentTimeStandard, progType);
			SortProgrammingCriteriaList(progType);
		}

		/// <summary>
		/// Readonly, so bindings always see one instance. After a rebuild, its keys are the
		/// project's supported event types.
		/// </summary>
		private readonly ObservableDictionary<PresenceDetectionProgrammingType, List<RSProgrammingCriteriaViewModel>> programmingTypeToCriteriaViewModelMap
			= new ObservableDictionary<PresenceDetectionProgrammingType, List<RSProgrammingCriteriaViewModel>>();

		// Selected Rentable Space
		private RentableSpace selectedRentableSpace = null;
		/// <summary>
		/// Null means the feature flag has not yet been read for this instance.
		/// </summary>
		private int? maxProgrammingCriteriaForProgrammingType = null;
	}
}
