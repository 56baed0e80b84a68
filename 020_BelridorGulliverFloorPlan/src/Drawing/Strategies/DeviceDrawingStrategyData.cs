/*
 * Gathers everything a floor-plan renderer needs to draw one lighting device: its images, its
 * coverage shapes grouped by layer, its loop-name shapes, its zone colours, whether it shows the
 * unassigned warning, and the switch legs involved in same-circuit stamping. Most results are
 * computed again on every read from the parent graphical item set through SetParentGraphicalItem.
 * When no parent is set, the device template or model info given to a constructor stands in, for
 * example when coverage is drawn before the device is placed. Fields cache the last computed
 * images, the loop-name generator and the area height; CleanUp releases the cached parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.ELCD;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
	/// <summary>
	/// Answers drawing questions for control stations, enclosures and sensors; a control station's
	/// answers come from its devices, an enclosure's from the enclosure and its child devices.
	/// </summary>
	public class DeviceDrawingStrategyData : DrawingStrategyDataBase, ILoadDrawingStrategyData, ICoverageDrawingStrategyData
	{
		/// <summary>
		/// Item type as last seen; the GraphicalItemType property overwrites it from the parent
		/// whenever one is set.
		/// </summary>
		GraphicalItemType graphicalItemType;
		/// <summary>
		/// Holds the constructor images, or the images last computed by ImageSources.
		/// </summary>
		IEnumerable<CanvasImage> imageSources;
		DeviceTemplateReadOnly deviceTemplate;
		ModelInfo deviceModelInfo;
		ILoopNameShapeGenerator loopNameShapeGenerator;
		CanvasImage elcdImage;
		/// <summary>
		/// Set only when a caller supplies at least one image, so ImageSources stops rebuilding
		/// images from the parent.
		/// </summary>
		bool imageSourceOverridden;
		/// <summary>
		/// Height last read for the parent; it decides which sensor coverage patterns are drawn.
		/// </summary>
		double areaHeight;

		public DeviceDrawingStrategyData(GraphicalItemType graphicalItemType, IEnumerable<CanvasImage> imageSources, DrawingType drawingType, DeviceTemplateReadOnly deviceTemplate)
			: base(drawingType)
		{
			this.graphicalItemType = graphicalItemType;
			this.imageSources = imageSources;
			this.deviceTemplate = deviceTemplate;
		}

		/// <summary>
		/// Builds the image list from the model info alone, so the list stays null when no model
		/// info is given.
		/// </summary>
		public DeviceDrawingStrategyData(GraphicalItemType graphicalItemType, DrawingType drawingType, ModelInfo deviceModelInfo)
			: base(drawingType)
		{
			this.graphicalItemType = graphicalItemType;
			if (deviceModelInfo != null)
			{
				imageSources = new List<CanvasImage>() { deviceModelInfo.GetCanvasImage() };
			}
			this.deviceModelInfo = deviceModelInfo;
		}

		public DeviceDrawingStrategyData(GraphicalItemType graphicalItemType, DrawingType drawingType, ModelInfo deviceModelInfo, IEnumerable<CanvasImage> imageSources)
			: base(drawingType)
		{
			this.graphicalItemType = graphicalItemType;
			// A null or empty list counts as no images, so the model info image is used and the
			// images are not fixed.
			if (imageSources != null && imageSources.Count() > 0)
			{
				this.imageSources = imageSources;
				imageSourceOverridden = true;
			}
			else if (deviceModelInfo != null)
			{
				this.imageSources = new List<CanvasImage>() { deviceModelInfo.GetCanvasImage() };
			}
			this.deviceModelInfo = deviceModelInfo;
		}

		public string DeviceName
		{
			get
			{
				string name = string.Empty;
				if (ParentGraphicalItem != null)
				{
					name = ParentGraphicalItem.Name;
				}

				return name;
			}
		}

		public bool IsFaceplateRequired
		{
			get { return GraphicalItemType == GraphicalItemType.ControlStation; }
		}

		public IEnumerable<CanvasImage> ImageSources
		{
			get
			{
				// Images are rebuilt on every read, so changes to the parent's devices show up on
				// the next draw; other item types keep the stored list.
				if (ParentGraphicalItem != null && !imageSourceOverridden)
				{
					switch (GraphicalItemType)
					{
						case GraphicalItemType.ControlStation:
							GetCanvasImagesForControlStation();
							break;

						case GraphicalItemType.Enclosure:
							GetCanvasImagesForEnclosure();
							break;

						case GraphicalItemType.Sensor:
							// A sensor always shows exactly one image, taken from its domain
							// object.
							imageSources = new CanvasImage[] { ((GraphicalSensor)ParentGraphicalItem).AssociatedDomainObject.GetCanvasImage() }.AsEnumerable();
							break;
					}
				}

				return imageSources;
			}
		}

		public bool IsFunctionTemplateSupported
		{
			get
			{
				bool status = false;
				if (ParentGraphicalItem is IGraphicalDomainObject)
				{
					status = ((IGraphicalDomainObject)ParentGraphicalItem).IsFunctionSupported();
				}

				return status;
			}
		}

		void GetCanvasImagesForControlStation()
		{
			// Produces one image per device in the station, in device order; emergency controllers
			// use their model's front image. The result is a deferred Select, so it reflects the
			// device list at the time it is enumerated.
			imageSources =
				((GraphicalControlStation)ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.Select(
					csd => !csd.IsEmergencyController ? csd.GetCanvasImage() :
																				 csd.ModelInfo.GetCanvasImage(ImageType.Front));
		}

		internal ILoopNameShapeGenerator LoopNameShapeGenerator
		{
			get
			{
				// Created lazily and kept until CleanUp or a parent change. The first matching
				// family wins: Limelight, then Oblania, then Clear Connect Type X; anything else,
				// including a missing parent, gets the EcoDali generator.
				if (loopNameShapeGenerator == null)
				{
					if (ParentGraphicalItem != null && ParentGraphicalItem.IsLimelightHubOrFixture())
					{
						loopNameShapeGenerator = new LimelightNetNameShapeGenerator(ParentGraphicalItem,
																																			 DrawingStrategyType.DeviceDrawingStrategy);
					}
					else if (ParentGraphicalItem != null && ParentGraphicalItem.IsOblaniaHubOrNode())
					{
						loopNameShapeGenerator = new OblaniaNetNameShapeGenerator(ParentGraphicalItem,
																																	 DrawingStrategyType.DeviceDrawingStrategy);
					}
					else if (ParentGraphicalItem != null && ParentGraphicalItem.IsCompatibleWithCCXConnection())
					{
						loopNameShapeGenerator = new ClearConnectTypeXNameShapeGenerator(ParentGraphicalItem,
																																						 DrawingStrategyType.DeviceDrawingStrategy);
					}
					else
					{
						loopNameShapeGenerator = new EcoDaliLoopNameShapeGenerator(ParentGraphicalItem,
																																			 DrawingStrategyType.DeviceDrawingStrategy);
					}
				}
				return loopNameShapeGenerator;
			}
		}

		internal DeviceTemplateReadOnly DeviceTemplate
		{
			get { return deviceTemplate; }
		}

		internal int GetDeviceCount
		{
			get
			{
				// Reads the device count from the parent control station; with no parent it
				// reports a single device.
				if (ParentGraphicalItem != null)
				{
					return ((GraphicalControlStation)(ParentGraphicalItem as GraphicalControlStation)).AssociatedDomainObject.ObservableControlStationDevices.Count;
				}
				else
				{
					return 1;
				}
			}
		}

		GraphicalItemType GraphicalItemType
		{
			get
			{
				// The parent's type overrides the type given at construction, so the type switches
				// in this class follow the parent once one is set.
				if (ParentGraphicalItem != null)
				{
					graphicalItemType = ParentGraphicalItem.GraphicalItemType;
				}

				return graphicalItemType;
			}
		}

		public void CleanUp()
		{
			// After this call the loop-name generator is rebuilt on next use; the ELCD image is
			// rebuilt on the next read of CanvasElcdImage while the parent exists.
			deviceTemplate = null;
			elcdImage = null;
			if (loopNameShapeGenerator != null)
			{
				loopNameShapeGenerator.Clear();
				loopNameShapeGenerator = null;
			}
		}

		protected override bool IsGangedDevice()
		{
			// A station counts as ganged only with two or more devices; non-station parents and
			// single-device stations return false.
			GraphicalControlStation parentGraphicalControlStation = ParentGraphicalItem as GraphicalControlStation;
			return (parentGraphicalControlStation != null && parentGraphicalControlStation.AssociatedDomainObject.ObservableControlStationDevices.Count > 1);
		}

		protected override bool IsConnectedOnEthernetConnection()
		{
			// Items without a domain object, or with a null one, report no Ethernet connection.
			bool status = false;
			if (ParentGraphicalItem is IGraphicalDomainObject)
			{
				ProjectDomainObjectBase domainObject = (ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject();
				if (domainObject != null)
				{
					status = domainObject.IsConnectedOnEthernetConnection;
				}
			}

			return status;
		}

		public override void SetParentGraphicalItem(GraphicalObjectBase parentGraphicalItem)
		{
			base.SetParentGraphicalItem(parentGraphicalItem);
			// A generator is rebuilt here only if one was already created; otherwise the lazy
			// getter builds one on first use. It is built from ParentGraphicalItem, which the base
			// call has just updated.
			if (loopNameShapeGenerator != null)
			{
				if (parentGraphicalItem != null && parentGraphicalItem.IsOblaniaHubOrNode())
				{
					loopNameShapeGenerator = new OblaniaNetNameShapeGenerator(ParentGraphicalItem,
																																	 DrawingStrategyType.DeviceDrawingStrategy);
				}
				else if (parentGraphicalItem != null && parentGraphicalItem.IsLimelightHubOrFixture())
				{
					loopNameShapeGenerator = new LimelightNetNameShapeGenerator(ParentGraphicalItem,
																																			 DrawingStrategyType.DeviceDrawingStrategy);
				}
				else if (parentGraphicalItem != null && parentGraphicalItem.IsCompatibleWithCCXConnection())
				{
					loopNameShapeGenerator = new ClearConnectTypeXNameShapeGenerator(ParentGraphicalItem,
																																					 DrawingStrategyType.DeviceDrawingStrategy);
				}
				else
				{
					loopNameShapeGenerator = new EcoDaliLoopNameShapeGenerator(ParentGraphicalItem,
																																		 DrawingStrategyType.DeviceDrawingStrategy);
				}
			}
		}

		public IEnumerable<SwitchLeg> GetDeviceSwitchLegs(GraphicalObjectBase graphicalItem)
		{
			// The guard checks this instance's parent for receptacle devices, while the legs come
			// from the item passed in. Distinct keeps a leg shared by two receptacles from
			// appearing twice; no zone yields an empty list.
			if (IsZoneExists)
			{
				return ((GraphicalControlStation)graphicalItem).AssociatedDomainObject.ObservableControlStationDevices.OfType
					<ReceptacleControlStationDevice>().Select(csd => (csd.AssociatedSwitchLeg)).Distinct();
			}

			return new List<SwitchLeg>();
		}

		public List<IDrawableShape> GetCoverageDrawings(CompositeShape shape, GraphicalSheet graphicalFloorPlan)
		{
			List<IDrawableShape> shapes = new List<IDrawableShape>();
			// A placed device scales its coverage by the room's area height; with no valid parent,
			// a template or model info still gets ghost coverage, drawn without height.
			if (IsParentGraphicalObjectValid && IsCoverageRequired())
			{
				areaHeight = FloorPlanScaleFactorProvider.GetAreaHeight(ParentGraphicalItem);
				shapes = CoverageDrawingShapeProvider.Instance.GetCoverageDrawings(shape, GetCoverageInfos(), areaHeight).ToList();
			}
			else if ((deviceTemplate != null) || (deviceModelInfo != null))
			{
				if (IsCoverageRequired())
				{
					shapes = CoverageDrawingShapeProvider.Instance.GetCoverageDrawingsForGhostImage(shape, GetCoverageInfos()).ToList();
				}
			}

			return shapes;
		}

		public bool IsCoverageRequired()
		{
			// The result is whether any layer has at least one coverage pattern; with no model
			// infos the dictionary is empty, so the answer is false.
			bool status = true;
			if (GetModelInfos() != null)
			{
				status = GetCoverageInfos().Any();
			}

			return status;
		}

		public IEnumerable<LayerType> GetCoverageLayerTypes()
		{
			// Layer types come from every model info in play, so a ganged station reports the
			// layers of all its devices.
			return Singleton<LayerInfoManager>.Instance.GetCoverageLayerTypes(GetModelInfos());
		}

		public Dictionary<LayerType, IList<CoverageInfo>> GetCoverageInfos()
		{
			Dictionary<LayerType, IList<CoverageInfo>> coverageInfos = new Dictionary<LayerType, IList<CoverageInfo>>();
			// Refreshes the shared areaHeight as a side effect, so later drawing uses the height
			// read here.
			areaHeight = FloorPlanScaleFactorProvider.GetAreaHeight(ParentGraphicalItem);
			foreach (ModelInfo modelInfo in GetModelInfos())
			{
				// Drops patterns the height rules out, then groups the rest by layer. Example: two
				// station devices whose models each have one pattern on the same layer give one
				// key holding two entries.
				foreach (CoverageInfo coverageInfo in modelInfo.SensorCoverageInfos.Where(coverage => CoverageShapeDimensionHelper.IsCoverageRequired(coverage, areaHeight)))
				{
					LayerType layerType = Singleton<LayerInfoManager>.Instance.GetLayerType(coverageInfo, modelInfo);
					if (coverageInfos.ContainsKey(layerType))
					{
						coverageInfos[layerType].Add(coverageInfo);
					}
					else
					{
						coverageInfos.Add(layerType, new List<CoverageInfo> { coverageInfo });
					}
				}
			}

			return coverageInfos;
		}

		public bool IsUnassignedIconNeeded()
		{

			if (ParentGraphicalItem is IGraphicalDomainObject)
			{
				// Passes when any connection type is not Power over Ethernet, or when PoE warnings
				// are enabled and a type exists. Example: types {PoE} with warnings off fail, so
				// only the power-pack rule below can show the icon.
				if (((IGraphicalDomainObject)ParentGraphicalItem).ConnectionInfo.ConnectableConnectionTypes.Any(conn => conn != ConnectionType.PowerOverEthernet || (GulliverConfiguration.Instance.ProductType.IsPOEWarningsSupported() && conn == ConnectionType.PowerOverEthernet)))
				{
					// Per-type exemptions run first; only if none applies does the base rule in
					// DoNotNeedUnassignedIcon decide.
					switch (GraphicalItemType)
					{
						case GraphicalItemType.Enclosure:
							if (DoNotShowUnAssignedIconForEnclosure((IGraphicalDomainObject)ParentGraphicalItem))
							{
								return false;
							}
							break;

						case GraphicalItemType.ControlStation:
							if (
								DoNotShowUnAssignedIconForControlStation(
									((GraphicalControlStation)ParentGraphicalItem).AssociatedDomainObject))
							{
								return false;
							}
							break;
					}
					return !DoNotNeedUnassignedIcon();
				}

				if (GraphicalItemType == GraphicalItemType.ControlStation)
				{
					// For PoE-only stations, the icon appears only when the first manual-switch
					// power pack has a momentary switch assigned.
					ControlStationDevice powerPackDevice =
						((GraphicalControlStation)ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.
							FirstOrDefault(csd => csd.ModelInfo.ControlStationDeviceInfo.IsPowerPackWithManualSwitch);
					if (powerPackDevice != null && powerPackDevice.IsMomentarySwitchAssigned)
					{
						return true;
					}
				}                
				// Items without a domain object never show the icon.
				return false;
			}
			return false;
		}

		internal bool CanShowELCDImage()
		{
			bool status = false;
			if (ParentGraphicalItem != null && ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Enclosure)
			{
				// An enclosure qualifies for the ELCD image only when its domain object carries
				// ELCD model info.
				status = ((GraphicalEnclosure)ParentGraphicalItem).AssociatedDomainObject.ELCDModelInfo != null;
			}

			return status;
		}

		internal bool CanShowLPOEIImage()
		{
			bool status = false;
			if (ParentGraphicalItem != null)
			{
				GraphicalEnclosure enc = ParentGraphicalItem as GraphicalEnclosure;
				if (enc != null)
				{
					status = enc.AssociatedDomainObject.HasJanusProcDisconnectedFromEthernet;
				}
			}

			return status;
		}

		private bool CanShowPPDVImage()
		{
			// Only the first enclosure device's optional model is checked; an enclosure with no
			// devices yields false.
			GraphicalEnclosure enc = ParentGraphicalItem as GraphicalEnclosure;
			if (enc == null) return false;
			var availableModel =
				enc.AssociatedDomainObject.GetEnclosureDevices()
					.FirstOrDefault()?.GetAvailableOptionalModelInfoForELI();
			return availableModel != null;
		}

		internal IEnumerable<LoopNameShape> GetLoopNameShapes(CompositeShape shape)
		{
			// Passes the parent's devices and the shared loop-name display configuration to
			// whichever generator LoopNameShapeGenerator selected.
			return LoopNameShapeGenerator.GetLoopNameShapes(shape, GetDevicesForLoopName(),
																											Singleton<FloorPlanShapeConfigurationManager>.Instance.LoopNameOnDeviceConfiguration);
		}

		private IEnumerable<DomainDeviceBase> GetDevicesForLoopName()
		{
			// Sensors and missing parents give an empty list, so no loop names are drawn for them.
			IEnumerable<DomainDeviceBase> devices = new List<DomainDeviceBase>();

			if (ParentGraphicalItem != null)
			{
				switch (ParentGraphicalItem.GraphicalItemType)
				{
					case GraphicalItemType.Enclosure:
						devices = ((GraphicalEnclosure)ParentGraphicalItem).AssociatedDomainObject.ObservableEnclosureDevices.Cast<DomainDeviceBase>();
						break;

					case GraphicalItemType.ControlStation:
						devices = ((GraphicalControlStation)ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.Cast<DomainDeviceBase>();
						break;
				}
			}

			return devices;
		}

		bool DoNotShowUnAssignedIconForControlStation(ControlStation controlStation)
		{
			bool status = false;
			// Applies only when the product supports TTap and the station has a single device.
			if (GulliverConfiguration.Instance.ProductType.IsTTapSupported() && !IsGangedDevice())
			{
				// Suppresses the icon when any device is an ETP device or draws link power,
				// provided it is not of the OrCanvas type.
				if (controlStation.ObservableControlStationDevices.Any(d => (d.ModelInfo.IsETPDevice() || d.PowerDrawFromLink > 0) && d.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.OrCanvas))
				{
					status = true;
				}
			}

			return status;
		}

		bool DoNotShowUnAssignedIconForEnclosure(IGraphicalDomainObject parentGraphicalItem)
		{
			GraphicalEnclosure graphicalEnclosure = (GraphicalEnclosure)parentGraphicalItem;
			EnclosureType enclosureType = graphicalEnclosure.AssociatedDomainObject.ModelInfo.EnclosureInfo.EnclosureType;
			// For QS DIN-rail panels a processor on an LC_Processor_DIN panel is exempt; without
			// an LV sensor the icon is hidden once any device draws link power, and with one it is
			// never hidden here.
			if (enclosureType.IsQSDinRailPanel())
			{
				if (graphicalEnclosure.AssociatedDomainObject.IsProcessor && enclosureType == EnclosureType.LC_Processor_DIN)
				{
					return true;
				}
				if (!graphicalEnclosure.AssociatedDomainObject.ObservableEnclosureDevices.Any(ed => ed.EnclosureDeviceType == EnclosureDeviceType.LvSensor))
				{
					return graphicalEnclosure.AssociatedDomainObject.ObservableEnclosureDevices.Any(d => d.PowerDrawFromLink > 0);
				}
				return false;
			}
			if (GulliverConfiguration.Instance.ProductType.IsTTapSupported())
			{
				// Devices that are not link-assignable standalone and have no enclosure info, or
				// can exist without load, hide the icon only if they draw link power; any other
				// device hides it outright. An empty enclosure hides nothing.
				return graphicalEnclosure.AssociatedDomainObject.ObservableEnclosureDevices.Any(d => (!d.ModelInfo.IsLinkAssignableStandaloneDevice() && (d.ModelInfo.EnclosureInfo == null || d.ModelInfo.EnclosureInfo.EnclosureType.CanIntegratedControllerExistWithoutLoad())) ? d.PowerDrawFromLink > 0 : true);
			}
			return false;
		}

		IList<ModelInfo> GetModelInfos()
		{
			// Explicit model info comes first, then the template's model info, then the parent's
			// devices; only the first available source is used.
			List<ModelInfo> modelInfos = new List<ModelInfo>();
			if (deviceModelInfo != null)
			{
				modelInfos.Add(deviceModelInfo);
			}
			else if (deviceTemplate != null)
			{
				modelInfos.Add(deviceTemplate.ModelInfo);
			}
			else if (ParentGraphicalItem != null)
			{
				switch (GraphicalItemType)
				{
					case GraphicalItemType.ControlStation:
						// A control station contributes one model info per device, so coverage
						// covers every device in the gang.
						modelInfos.AddRange(((GraphicalControlStation)ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.Select(cs => cs.ModelInfo));
						break;
					case GraphicalItemType.Enclosure:
						modelInfos.Add(((GraphicalEnclosure)ParentGraphicalItem).AssociatedDomainObject.ModelInfo);
						break;
					case GraphicalItemType.Sensor:
						modelInfos.Add(((GraphicalSensor)ParentGraphicalItem).AssociatedDomainObject.ModelInfo);
						break;
				}
			}

			return modelInfos;
		}

		void GetCanvasImagesForEnclosure()
		{
			IGraphicalDomainObject parentGraphicalDomainObject = (IGraphicalDomainObject)ParentGraphicalItem;
			Enclosure enclosure = parentGraphicalDomainObject.GetAssociatedDomainObject() as Enclosure;
			List<CanvasImage> imageSourcesList = null;
			// Any emergency controller switches the enclosure's main image to its model's front
			// view.
			if (enclosure.ObservableEnclosureDevices.Any(device => device.IsEmergencyController))
			{
				imageSourcesList = new List<CanvasImage>() { enclosure.ModelInfo.GetCanvasImage(ImageType.Front) };
			}
			else
			{
				imageSourcesList = new List<CanvasImage>() { enclosure.GetCanvasImage() };
			}
			// MyRoom panels that hold devices also draw each child after the enclosure image:
			// folded view normally, front view for emergency controllers.
			if (parentGraphicalDomainObject.IsDeviceContainer() && enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomPanel())
			{
				imageSourcesList.AddRange(enclosure.ObservableEnclosureDevices.Select(childDevice => !childDevice.IsEmergencyController ? childDevice.ModelInfo.GetCanvasImage(ImageType.Folded) : childDevice.ModelInfo.GetCanvasImage(ImageType.Front)));
			}
			imageSources = imageSourcesList.AsEnumerable();
		}

		void AddChildShapeInfoForDevice()
		{
				// elcdImage is written only here and cleared only by CleanUp, so it keeps its last
				// value when the enclosure stops qualifying.
				if (CanShowELCDImage())
				{
					ModelInfo elcdModelInfo = ELCDCalculator.GetELCDDeviceModelInfo(((GraphicalEnclosure)ParentGraphicalItem).AssociatedDomainObject.ModelInfo);
					elcdImage = elcdModelInfo?.GetCanvasImage(ImageType.CanvasDrawing);
				}
		}

		public bool IsZoneExists
		{
			get
			{
				if (ParentGraphicalItem != null && ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation && ((GraphicalControlStation)ParentGraphicalItem).AssociatedDomainObject != null)
				{
					return ((GraphicalControlStation)ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.Any(csd => csd is ReceptacleControlStationDevice);

				}
				return false;
			}
		}

		public Dictionary<string, ZoneColorInfo> ZoneDescription
		{
			get
			{
				Dictionary<string, ZoneColorInfo> zoneInfo = new Dictionary<string, ZoneColorInfo>();
				if (IsZoneExists)
				{
					var zones = ((GraphicalControlStation)ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.OfType
						<ReceptacleControlStationDevice>().Select(csd => (csd.AssociatedSwitchLeg.AssociatedZone));

					// Keyed by zone name, so the first zone seen for a name supplies its colour
					// and later duplicates are skipped; receptacles with no zone are ignored.
					foreach (Zone zone in zones)
					{
						if (zone != null && !zoneInfo.ContainsKey(zone.Name))
						{
							zoneInfo.Add(zone.Name, zone.ZoneColor);
						}
					}
				}
				// Callers always receive at least one entry, with a null colour when no zone was
				// found.
				if (!zoneInfo.Any())
				{
					// no zone added then add empty string as key
					zoneInfo.Add(string.Empty, null);
				}
				return zoneInfo;
			}
		}

		/// <summary>
		/// Get ELCD image only if parent not deleted.
		/// </summary>
		public CanvasImage CanvasElcdImage
		{
			get
			{
				// Recomputed on each read while the parent exists and is not deleted; otherwise
				// the cached image is returned unchanged.
				if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
				{
					AddChildShapeInfoForDevice();
				}
				return elcdImage;
			}
		}

		public CanvasImage CanvasLPOEIImage
		{
			get
			{
				if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
				{
					// Uses the optional LPOEI model of the parent's device model info; no such
					// option means no image.
					ModelInfo lpoeIModelinfo = ParentGraphicalItem.GetDeviceModelInfo().GetAvailableOptionModelInfo(AvailableOptionalModelType.ProcDisconnectedLPOEI);
					if (lpoeIModelinfo != null)
					{
						return lpoeIModelinfo.GetCanvasImage( ImageType.CanvasDrawing);
					}
				}
				return null;
			}
		}

		public CanvasImage CanvasPPDVImage
		{
			get
			{
				GraphicalEnclosure enc = ParentGraphicalItem as GraphicalEnclosure;
				if (enc != null)
				{
					if (!ParentGraphicalItem.IsDeleted)
					{
						// Checks availability through CanShowPPDVImage, then reads the same
						// first-device optional model again to build the image.
						if (CanShowPPDVImage())
						{
							var availableModel =
							enc.AssociatedDomainObject.GetEnclosureDevices()
								.FirstOrDefault()?.GetAvailableOptionalModelInfoForELI();
							if (availableModel != null)
							{
								return availableModel.GetCanvasImage(ImageType.CanvasDrawing);
							}
						}
					}
				}
				return null;
			}
		}

		public IReadOnlyList<SwitchLegChildShapeImageInfo> CanvasChildImages
		{
			// Devices have no switch-leg child images; a fresh empty list is returned on every
			// read.
			get { return new List<SwitchLegChildShapeImageInfo>().AsReadOnly(); }
		}

		public bool CanInteractWithIndividualLoads
		{
			get { return false; }
		}

		public bool SupportFixtureInCircuit
		{
			get
			{
				if (ParentGraphicalItem != null && ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation)
				{
					// True when any receptacle device's model allows a receptacle in the circuit;
					// other item types return false.
					return ((GraphicalControlStation)ParentGraphicalItem).AssociatedDomainObject.GetReceptacleControlStationDevices().Any(csd => csd.ModelInfo.SupportReceptacleInCircuit);
				}

				return false;
			}
		}

		public SwitchlegDrawingType SwitchlegDrawingType
		{
			get { return SwitchlegDrawingType.NonSmart; }
		}

		public bool IsNewStyleFixture
		{
			get { return true; }
		}

		public FixtureAssignment GetFixtureAssignment(IZonable zonable)
		{
			// Returns the first assignment, or null when the zonable has none.
			return zonable.GetFixtureAssignments().FirstOrDefault();
		}

		public bool IsSourceFixture
		{
			get
			{
				bool status = true;
				// With no stamping in progress every device counts as a source.
				if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend != null)
				{
					if (ParentGraphicalItem != null && !ParentGraphicalItem.IsDeleted)
					{
						// During stamping, a placed device stays a source only if it is a control
						// station among the shapes associated with the shape being appended; a
						// missing or deleted parent keeps the default.
						if (ParentGraphicalItem.GraphicalItemType != GraphicalItemType.ControlStation ||
							!Singleton<SameCircuitLoadsStampingHandler>.Instance.GetAllAssociatedShapes(Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend).
								Select(shape => shape.ParentGraphicalItem).Contains(ParentGraphicalItem))
						{
							status = false;
						}
					}
				}

				return status;
			}
		}

		public List<SwitchLeg> SourceFixtures
		{
			get
			{
				List<SwitchLeg> switchLeg = new List<SwitchLeg>();
				// Legs are gathered only while a stamping target exists, and only when the shape
				// being appended belongs to a control station.
				if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend != null)
				{
					if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem != null)
					{
						if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation)
						{
							switchLeg.AddRange(GetDeviceSwitchLegs(Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem));
						}
					}
				}
				return switchLeg;
			}
		}

		public List<SwitchLeg> TargetFixtures
		{
			get
			{
				List<SwitchLeg> switchLeg = new List<SwitchLeg>();
				if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend != null)
				{
					if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend.ParentGraphicalItem != null)
					{
						// Collects legs from the shape being appended onto; an empty list results
						// when no target is set or the target has no parent.
						switchLeg.AddRange(GetDeviceSwitchLegs(Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend.ParentGraphicalItem));
					}
				}
				return switchLeg;
			}
		}
	}
}
