/*
 * Caches one model view per device family, keyed by family id, and builds them by narrowing the
 * product catalogue from system types to device styles to families. When a family is first cached,
 * its colour comes from the project for control-station models. A background task then walks that
 * model's lazily loaded lists and properties so later reads find them already loaded. A static
 * lock lets only one such task run at a time, and a cancellation source lets OnCleanUp stop them.
 * When faceplate preferences change, cached colours are recomputed and toolbox placeholders are
 * moved to a matching faceplate-style model or deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.ModelViews.Collections
{
	/// <summary>
	/// There is one shared instance: the constructor is private and access goes through the
	/// Singleton base.
	/// </summary>
	public class FamilyCategoryInfoModelViewCollectionCache : Singleton<FamilyCategoryInfoModelViewCollectionCache>
	{
		/// <summary>
		/// Static, so every background preload runs one after another, whichever entry started it;
		/// no two preloads walk the catalogue at once.
		/// </summary>
		private static readonly object lockObject = new();

		/// <summary>
		/// Cached model views keyed by FamilyCategoryInfo.Id; each id is added once, by
		/// GetDeviceModel. OnCleanUp sets this to null, so the members that read it must not be
		/// used after cleanup.
		/// </summary>
		private IDictionary<uint, IDeviceModel> familyCategoryInfoModelMap;

		/// <summary>
		/// Shared by the preloads that GetDeviceModel queues, and replaced only once it has been
		/// cancelled; OnCleanUp cancels the source held here at that moment.
		/// </summary>
		private CancellationTokenSource cancellationTokenSource;

		private readonly object countLock = new();

		/// <summary>
		/// Number of preloads started but not finished: raised before each is queued and lowered in
		/// its finally block, so it drops back even when a preload is cancelled or throws.
		/// </summary>
		public int LoadDeviceThreadCount { get; set; }

		private FamilyCategoryInfoModelViewCollectionCache()
		{
			familyCategoryInfoModelMap = new Dictionary<uint, IDeviceModel>();
		}

		/// <summary>
		/// Starts from the model's default colour. The project's colour replaces it only for a
		/// control-station model while a project is open, and only if the model supports that
		/// colour id; a model whose project colour is unsupported keeps its default.
		/// </summary>
		internal static ColorInfo GetColorForModelInfo(ModelInfo modelInfo)
		{
			ColorInfo colorInfo = modelInfo.DefaultColorInfo(DomainUtilityFunctions.GetDefaultColorInfoId());

			if (!(modelInfo.ControlStationDeviceInfo == null) && !ProjectModelView.IsProjectNull)
			{
				ColorInfo colorInfoForModel = ProjectModelView.Project.GetColorInfo(modelInfo);

				if (colorInfoForModel != null && modelInfo.DoesSupportColor(colorInfoForModel.Id))
				{
					colorInfo = colorInfoForModel;
				}
			}

			return colorInfo;
		}

		/// <summary>
		/// Cancels the current preload source unless it is already cancelled, then drops the map;
		/// running preloads stop at their next cancellation check.
		/// </summary>
		protected override void OnCleanUp()
		{
			if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
			{
				cancellationTokenSource.Cancel();
			}

			familyCategoryInfoModelMap = null;
		}

		/// <summary>
		/// Call after colour preferences change: every cached model's colour is recomputed, then
		/// toolbox placeholders are refreshed or replaced for the current faceplate style.
		/// </summary>
		public void UpdateFaceplateSystemGroupColors()
		{
			foreach (IDeviceModel familyCategoryInfoModelView in familyCategoryInfoModelMap.Values)
			{
				familyCategoryInfoModelView.ColorInfo = GetColorForModelInfo(familyCategoryInfoModelView.ModelInfo);
			}

			ResetDeviceBucketAfterFaceplateStyleUpdated();
		}

		#region ModelInfoDatabase Methods

		public static ReadOnlyCollection<SystemTypes> GetSystemTypes(
			ModelInfoListType modelInfoListType)
		{
			return ProductInfo.Instance.GetSystemTypes(modelInfoListType);
		}

		/// <summary>
		/// The selected system types are ORed into one flag value, so types A and B give A | B; an
		/// empty collection leaves the default value of zero.
		/// </summary>
		public static ReadOnlyCollection<DeviceStyles> GetDeviceStyles(ModelInfoListType modelInfoListType,
			IEnumerable<SystemTypes> systemTypesCollection)
		{
			SystemTypes systemTypes = default;

			foreach (SystemTypes systemType in systemTypesCollection)
			{
				systemTypes |= systemType;
			}

			return ProductInfo.Instance.GetDeviceStyles(modelInfoListType, systemTypes);
		}

		/// <summary>
		/// Both collections are ORed into single flag values, as in GetDeviceStyles, before the
		/// catalogue is queried.
		/// </summary>
		public static ReadOnlyCollection<FamilyType> GetFamilies(ModelInfoListType modelInfoListType,
			IEnumerable<SystemTypes> systemTypesCollection, IEnumerable<DeviceStyles> deviceStylesCollection)
		{
			SystemTypes systemTypes = default;

			foreach (SystemTypes systemType in systemTypesCollection)
			{
				systemTypes |= systemType;
			}

			DeviceStyles deviceStyles = default;

			foreach (DeviceStyles deviceStyle in deviceStylesCollection)
			{
				deviceStyles |= deviceStyle;
			}

			return ProductInfo.Instance.GetFamilies(modelInfoListType, systemTypes, deviceStyles);
		}

		private static IEnumerable<FamilyCategoryInfo> GetFamilyCategoryInfos(ModelInfoListType modelInfoListType, IEnumerable<SystemTypes> systemTypes, IEnumerable<DeviceStyles> deviceStyles, IEnumerable<FamilyType> familyTypes)
		{
			SystemTypes systems = default;

			foreach (SystemTypes systemTypesToAdd in systemTypes)
			{
				systems |= systemTypesToAdd;
			}

			DeviceStyles styles = default;

			foreach (DeviceStyles deviceStylesToAdd in deviceStyles)
			{
				styles |= deviceStylesToAdd;
			}

			// familyTypes is materialized with ToList, so the catalogue receives a list rather
			// than a deferred sequence.
			return ProductInfo.Instance.GetFamilyCategoryInfos(modelInfoListType, systems, styles, familyTypes.ToList());
		}

		/// <summary>
		/// Each catalogue family goes through GetDeviceModel, so this call both returns models and
		/// caches them. A family for which GetDeviceModel gives null (no model infos) is left out,
		/// and a null catalogue result gives an empty list.
		/// </summary>
		public IEnumerable<IDeviceModel> GetDeviceModels(
			ModelInfoListType modelInfoListType, IEnumerable<SystemTypes> systemTypes,
			IEnumerable<DeviceStyles> deviceStyles, IEnumerable<FamilyType> familyTypes)
		{
			List<IDeviceModel> deviceModels = new();

			IEnumerable<FamilyCategoryInfo> familyCategoryInfos = GetFamilyCategoryInfos(modelInfoListType, systemTypes,
				deviceStyles, familyTypes);

			if (familyCategoryInfos != null)
			{
				foreach (FamilyCategoryInfo familyCategoryInfo in familyCategoryInfos)
				{
					if (GetDeviceModel(familyCategoryInfo) is FamilyCategoryInfoModelView familyCategoryModel)
					{
						deviceModels.Add(familyCategoryModel);
					}
				}
			}

			return deviceModels;
		}

		#endregion ModelInfoDatabase Methods

		#region Model View Related Methods

		/// <summary>
		/// Builds a new view that is not cached, using the default colour of the family's first
		/// model; the family must have at least one model info.
		/// </summary>
		public static IDeviceModel GetDeviceModelWithDefaultColor(uint familyCategoryInfoModelId)
		{
			FamilyCategoryInfo familyCategoryInfo = FamilyCategoryInfo.Fetch(familyCategoryInfoModelId);

			return new FamilyCategoryInfoModelView(familyCategoryInfo,
				familyCategoryInfo.ModelInfos[0].DefaultColorInfo(DomainUtilityFunctions.GetDefaultColorInfoId()));
		}

		/// <summary>
		/// Returns the cached view after refreshing its filtering, or creates and caches a new one.
		/// Returns null when the family is not cached and has no model infos.
		/// </summary>
		public IDeviceModel GetDeviceModel(FamilyCategoryInfo familyCategoryInfo)
		{
			FamilyCategoryInfoModelView familyCategoryInfoModel = null;

			if (familyCategoryInfoModelMap.ContainsKey(familyCategoryInfo.Id))
			{
				familyCategoryInfoModel = familyCategoryInfoModelMap[familyCategoryInfo.Id] as FamilyCategoryInfoModelView;

				// Filters the family's models by the project's filter parameters, then keeps only
				// models that have a control station, an enclosure or sensors, or a sensor group
				// with members.
				IEnumerable<ModelInfo> filteredModelInfos = ProductInfoHelper.FilterModelInfos(familyCategoryInfo.ModelInfos, ProjectModelView.GetInstance.GetModelFilterParameters())
					.Where(modelInfo => modelInfo.ControlStationDeviceInfo != null ||
										modelInfo.EnclosureInfo != null ||
										modelInfo.SensorInfoList.Count != 0 ||
										(modelInfo.SensorGroupInfo != null && modelInfo.SensorGroupInfo.SensorGroupMemberInfos.Count != 0));

				familyCategoryInfoModel.FamilyCategoryInfo.SetFilteredModelInfos(filteredModelInfos);

				// If the current model is no longer among the family's models and at least one
				// model remains, the family's default model is selected; otherwise the selection
				// stays and IsAuto is reset.
				if (!familyCategoryInfoModel.FamilyCategoryInfo.ModelInfos.Contains(familyCategoryInfoModel.ModelInfo) &&
					familyCategoryInfoModel.FamilyCategoryInfo.ModelInfos.Count() > 0)
				{
					familyCategoryInfoModel.ModelInfo = familyCategoryInfoModel.FamilyCategoryInfo.GetDefaultModel();
				}
				else
				{
					familyCategoryInfoModel.ResetIsAuto();
				}
			}
			else if (familyCategoryInfo.ModelInfos.Count > 0)
			{
				// A new entry takes its colour from the family's first model and is cached before
				// its preload is queued, so a repeated call takes the cached branch.
				familyCategoryInfoModel = new FamilyCategoryInfoModelView(familyCategoryInfo,
					GetColorForModelInfo(familyCategoryInfo.ModelInfos[0]));

				familyCategoryInfoModelMap.Add(familyCategoryInfo.Id, familyCategoryInfoModel);
				lock (countLock) { LoadDeviceThreadCount++; }
				// New entries share one source, which is the one OnCleanUp cancels.
				if (cancellationTokenSource == null || cancellationTokenSource.IsCancellationRequested)
				{
					cancellationTokenSource = new CancellationTokenSource();
				}
				CancellationTokenSource source = cancellationTokenSource;
				UtilityFunctions.RunOnBackgroundThread(() => LoadDeviceModelView(familyCategoryInfoModel, source));
			}

			return familyCategoryInfoModel;
		}

		public bool Contains(uint familyCategoryInfoModelId)
		{
			return familyCategoryInfoModelMap.ContainsKey(familyCategoryInfoModelId);
		}


		/// <summary>
		/// Empties the cache without cancelling preloads already queued; the next GetDeviceModel
		/// call for any family creates a new view.
		/// </summary>
		public void Clear()
		{
			familyCategoryInfoModelMap.Clear();
		}

		/// <summary>
		/// Walks the catalogue for one list type: system types, then styles for them, then families
		/// for both, then device models. The returned models are discarded, so the call is made for
		/// its effect of filling the cache and queuing preloads.
		/// </summary>
		public void LoadModelInfoDatabaseForModelInfoListType(ModelInfoListType modelInfoListType)
		{
			ReadOnlyCollection<SystemTypes> systemTypeCollection = GetSystemTypes(modelInfoListType);
			ReadOnlyCollection<DeviceStyles> deviceStyleCollection = GetDeviceStyles(modelInfoListType, systemTypeCollection);
			ReadOnlyCollection<FamilyType> familyTypes = GetFamilies(modelInfoListType, systemTypeCollection,
				deviceStyleCollection);
			GetDeviceModels(modelInfoListType, systemTypeCollection, deviceStyleCollection, familyTypes);

			// Child faceplate group colours are fetched only when the list type includes the
			// DesignControls bit.
			if ((modelInfoListType & ModelInfoListType.DesignControls) == ModelInfoListType.DesignControls)
			{
				ProjectModelView.GetInstance.GetChildFacePlateSystemGroupColors();
			}
		}

		/// <summary>
		/// Reads each lazily loaded list and property of the model so that its data is loaded on
		/// this background thread; the values read are thrown away.
		/// </summary>
		private void LoadDeviceModelView(IDeviceModel familyCategoryInfoModelView,
			CancellationTokenSource cancellationToken)
		{
			try
			{
				// Held for the whole walk, so preloads queued by several new entries run one by
				// one.
				lock (lockObject)
				{
					// Cancellation is checked before each group of reads and inside the longer
					// loops. A request made between groups skips the groups that remain, and one
					// made inside a loop throws.
					if (!cancellationToken.IsCancellationRequested)
					{
						// ToList forces the filter query to run now.
						_ = KeypadFilterInfo
							.GetKeypadFilterInfosForFamily(familyCategoryInfoModelView.ModelInfo.Id, false).ToList();

						foreach (SwitchLegControllerInfo switchLegControllerInfo in
							familyCategoryInfoModelView.ModelInfo.SwitchLegControllerInfoList)
						{
							cancellationToken.Token.ThrowIfCancellationRequested();
							_ = switchLegControllerInfo.CompatibleLoadInterfaceList.Count;
							_ = switchLegControllerInfo.ControllableLoadTypeList.Count;
						}
					}

					if (!cancellationToken.IsCancellationRequested)
					{
						//this forces the database hit to initialize the ProductGroupMemberInfoList
						//it's not a typo
						_ = familyCategoryInfoModelView.ModelInfo.ProductGroupMembersList.Count;

						foreach (ButtonGroupInfo buttonGroupInfo in familyCategoryInfoModelView.ModelInfo.ButtonGroupInfoList)
						{
							cancellationToken.Token.ThrowIfCancellationRequested();
							ButtonGroupInfoTemplateInfo.Fetch(buttonGroupInfo.Id);
							_ = buttonGroupInfo.ButtonInfoList.Count;
						}
					}

					if (!cancellationToken.IsCancellationRequested)
					{
						foreach (ContainedModelInfo containedModelInfo in
							familyCategoryInfoModelView.ModelInfo.ContainedModelInfoList)
						{
							cancellationToken.Token.ThrowIfCancellationRequested();
							_ = containedModelInfo.ContainedModelInfoLinkNodeContainedLinkAssignmentList.Count;

							if (containedModelInfo.HeldModelInfo != null)
							{
								_ = containedModelInfo.HeldModelInfo.SwitchLegControllerInfoList.Count;
							}

							if (containedModelInfo.ContainerModelInfo != null)
							{
								_ = containedModelInfo.ContainerModelInfo.SwitchLegControllerInfoList.Count;
							}
						}
					}

					if (!cancellationToken.IsCancellationRequested)
					{
						foreach (ContainedModelLinkInfo containedModelLinkInfo in
							familyCategoryInfoModelView.ModelInfo.ContainedModelLinkInfoList)
						{
							if (containedModelLinkInfo.ContainerModelInfo != null)
							{
								_ = containedModelLinkInfo.ContainerModelInfo.SwitchLegControllerInfoList.Count;
							}
						}
					}

					if (!cancellationToken.IsCancellationRequested)
					{
						_ = familyCategoryInfoModelView.ModelInfo.FamilyCategoryInfoList.Count;
						_ = familyCategoryInfoModelView.ModelInfo.IntegrationPortControllerInfoList.Count;
						_ = familyCategoryInfoModelView.ModelInfo.IntegrationPortInfoList.Count;
						_ = familyCategoryInfoModelView.ModelInfo.LedInfoList.Count;
						_ = familyCategoryInfoModelView.ModelInfo.ShortFormPropertyAddressMapInfoList.Count;
						_ = familyCategoryInfoModelView.ModelInfo.TelnetPortInfoList.Count;
						_ = familyCategoryInfoModelView.ModelInfo.ProductGroupColorInfoList.Count;
						_ = familyCategoryInfoModelView.ModelInfo.WirelessTransmitterInfosListenedToList.Count;
						_ = familyCategoryInfoModelView.ModelInfo.ZoneControlUIInfoList.Count;
						_ = familyCategoryInfoModelView.ModelInfo.DeviceSensorAssociationInfoList.Count;
						_ = familyCategoryInfoModelView.ModelInfo.ContainedModelLinkInfoList.Count;
					}

					if (!cancellationToken.IsCancellationRequested)
					{
						_ = familyCategoryInfoModelView.ModelInfo.KeypadControllerInfo;
						_ = familyCategoryInfoModelView.ModelInfo.LedControllerInfo;
						_ = familyCategoryInfoModelView.ModelInfo.EnclosureDeviceInfo;
						_ = familyCategoryInfoModelView.ModelInfo.ControlStationDeviceInfo;
						_ = familyCategoryInfoModelView.ModelInfo.AccessoryInfo;
						_ = familyCategoryInfoModelView.ModelInfo.BallastInfo;
						_ = familyCategoryInfoModelView.ModelInfo.RemoteSwitchLegControllerInfo;
						_ = familyCategoryInfoModelView.ModelInfo.LoadInterfaceInfo;
						_ = familyCategoryInfoModelView.ModelInfo.OneWayTransmitterInfo;
						_ = familyCategoryInfoModelView.ModelInfo.NonSystemContactClosureOutputInfo;
						_ = familyCategoryInfoModelView.ModelInfo.PowerSupplyInfo;
						_ = familyCategoryInfoModelView.ModelInfo.ProcessorInfo;
						_ = familyCategoryInfoModelView.ModelInfo.RFMapInfo;
						_ = familyCategoryInfoModelView.ModelInfo.FirstSensorInfo;
						_ = familyCategoryInfoModelView.ModelInfo.WirelessTransmitterInfo;
					}

					if (!cancellationToken.IsCancellationRequested)
					{
						if (familyCategoryInfoModelView.ModelInfo.SceneControllerInfo != null)
						{
							_ = familyCategoryInfoModelView.ModelInfo.SceneControllerInfo.SceneInfoList.Count;
						}

						if (familyCategoryInfoModelView.ModelInfo.SensorConnectionInfo != null)
						{
							foreach (SensorConnectionDetailInfo sensorConnectionDetailInfo in
								familyCategoryInfoModelView.ModelInfo.SensorConnectionInfo
									.SensorConnectionDetailInfoList)
							{
								cancellationToken.Token.ThrowIfCancellationRequested();
								_ = sensorConnectionDetailInfo.SensorConnectionPositionInfoList.Count;
							}
						}

						if (familyCategoryInfoModelView.ModelInfo.EnclosureInfo != null)
						{
							_ = familyCategoryInfoModelView.ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos.Count;
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				// A cancellation thrown from a loop ends the preload quietly, and the finally
				// block still lowers the count.
				return;
			}
			finally
			{
				lock (countLock) { LoadDeviceThreadCount--; }
			}
		}

		/// <summary>
		/// In each Define Controls toolbox bucket, control-station placeholders whose model does
		/// not fit the current faceplate style are moved to a counterpart model or deleted. The
		/// other placeholders only re-raise their colour properties.
		/// </summary>
		private static void ResetDeviceBucketAfterFaceplateStyleUpdated()
		{
			if (!ProjectModelView.IsProjectNull)
			{
				foreach (DeviceBucketModelView deviceBucketModelView in ProjectModelView.GetInstance.GetDeviceToolboxModelView(DesignAction.DefineControls).DeviceBucketModelViewCollection)
				{
					// Copied with ToList, so the loop runs over a snapshot while placeholders are
					// changed or deleted.
					IList<FamilyCategoryPlaceholderModelView> deviceCandidateList =
						deviceBucketModelView.FamilyCategoryPlaceholderModelViewCollection
							.Where(i => i.SelectedModelInfo.ControlStationDeviceInfo != null).ToList();

					foreach (FamilyCategoryPlaceholderModelView familyCategoryPlaceholderModelView in deviceCandidateList)
					{
						FaceplateSystemGroupInfo faceplateSystemGroupInfo = FaceplateSystemGroupManager
							.GetManager().GetFaceplateSystemGroupInfo(familyCategoryPlaceholderModelView.ModelInfo
								.ControlStationDeviceInfo, PreferenceTypes.Faceplate);

						ModelInfo newModelInfo = null;

						// A change is made only when the faceplate group and the device type both
						// allow style changes and the current model does not fit the group's
						// faceplate style.
						if (faceplateSystemGroupInfo != null &&
							faceplateSystemGroupInfo.CanChangeFaceplateStyle &&
							familyCategoryPlaceholderModelView.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.CanChangeFaceplateStyle() &&
							!familyCategoryPlaceholderModelView.ModelInfo.IsModelValidForFaceplateStyle(FaceplateSystemGroupManager.GetManager().GetFaceplateStyle(faceplateSystemGroupInfo, PreferenceTypes.Faceplate)))
						{
							newModelInfo = familyCategoryPlaceholderModelView.ModelInfo.GetValidFaceplateStyleCounterpartModel(FaceplateSystemGroupManager.GetManager().GetFaceplateStyle(faceplateSystemGroupInfo, PreferenceTypes.Faceplate));

							// The counterpart is used only if it exists, passes CanAddModelInfo,
							// is a model of the product and is not already used by another
							// candidate in this bucket; otherwise the placeholder is deleted.
							if (newModelInfo != null && CanAddModelInfo(familyCategoryPlaceholderModelView, newModelInfo) &&
								ProductInfo.Instance.GetAllModelInfoIdsForProduct().Contains(newModelInfo.Id) &&
								!deviceCandidateList.Any(fcph => fcph.ModelInfo == newModelInfo))
							{
								// IsAuto is saved before the model and family are set and written
								// back afterwards, so the swap does not change it.
								bool isAuto = familyCategoryPlaceholderModelView.IsAuto;

								familyCategoryPlaceholderModelView.SelectedModelInfo = newModelInfo;

								// The placeholder's family becomes the new model's first family,
								// so that list must not be empty.
								familyCategoryPlaceholderModelView.FamilyCategoryPlaceholder.FamilyCategoryInfo =
									newModelInfo.FamilyCategoryInfoList[0];

								familyCategoryPlaceholderModelView.IsAuto = isAuto;
							}
							else
							{
								familyCategoryPlaceholderModelView.Delete();
							}
						}
						else
						{
							// The style is unchanged, so change notices are raised for each
							// colour-related property and views re-read the colours that
							// UpdateFaceplateSystemGroupColors recomputed.
							familyCategoryPlaceholderModelView.OnPropertyChanged("ColorInfo");
							familyCategoryPlaceholderModelView.OnPropertyChanged("ButtonColor");
							familyCategoryPlaceholderModelView.OnPropertyChanged("StripeColor");
							familyCategoryPlaceholderModelView.OnPropertyChanged("ButtonEngravingTextColor");
							familyCategoryPlaceholderModelView.OnPropertyChanged("DeviceColor");
							familyCategoryPlaceholderModelView.OnPropertyChanged("ColorFinish");
						}
					}
				}
			}
		}

		/// <summary>
		/// Only dimmer-interface placeholders are checked against the project's model filter; every
		/// other family type always passes.
		/// </summary>
		private static bool CanAddModelInfo(FamilyCategoryPlaceholderModelView familyCategoryPlaceholderModelView, ModelInfo modelInfo)
		{
			bool canAdd = true;

			if (familyCategoryPlaceholderModelView.FamilyCategoryPlaceholder.FamilyCategoryInfo.FamilyType == FamilyType.DimmerInterface)
			{
				canAdd = ProjectModelView.GetInstance.IsModelFiltered(modelInfo);
			}

			return canAdd;
		}

		#endregion Model View Related Methods
	}
}
