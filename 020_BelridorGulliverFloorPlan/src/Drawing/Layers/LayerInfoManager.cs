/*
 * Builds and caches, per canvas controller type, the full set of drawing layer objects. Each
 * controller gets two lists: a flat list used by the canvas, and a grouped list whose group
 * entries hold those same layer objects for the visibility and preferences pages. Both lists are
 * created together on the first request through GetLayerInfos or GetFixedLayerInfosForUI, so the
 * two maps hold the same keys until RemoveLayerInfos or cleanup drops them. Owner-specific layers
 * are appended to the flat list later, on demand. A subscription to LayerVisibilityManager changes
 * turns the matching layer types on or off across every cached canvas, and OnCleanUp disposes
 * everything and releases that subscription.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing.Layers
{
    /// <summary>
    /// This class provides static access to layers.
    /// This should be the only place where layerinfos are maintained/crated.
    /// </summary>
    public class LayerInfoManager : Singleton<LayerInfoManager>
    {
        /// <summary>
        /// This will hold the list of layerinfos per each canvas (Plan, Report, Package)
        /// It will hold the dynamic layerinfos too
        /// If a layer already exist for canvas, then return that layer otherwise create a new one for given layer type
        /// </summary>
        Dictionary<LayerControlerType, IList<LayerInfo>> layerControllerInfosMap;

        /// <summary>
        /// this map will hold the layer info's used by UI (case: Preferences page and Layer Visibiltiy page)
        /// </summary>
        Dictionary<LayerControlerType, IList<LayerInfo>> layerGroupInfoMap;

        /// <summary>
        /// Default constructor
        /// </summary>
        private LayerInfoManager()
        {
            // Both maps start empty and nothing is built until a controller type is first
            // requested, so construction reads no preferences, user or product settings.
            layerControllerInfosMap = new Dictionary<LayerControlerType, IList<LayerInfo>>();
            layerGroupInfoMap = new Dictionary<LayerControlerType, IList<LayerInfo>>();
            // With this subscription the handler runs for every LayerVisibilityManager property
            // change for the whole life of this singleton. The matching unsubscribe is only in
            // OnCleanUp, so the two instances stay linked until cleanup.
            Singleton<LayerVisibilityManager>.Instance.PropertyChanged += LayerVisibilityManager_PropertyChanged;
        }

        /// <summary>
        /// Handle to Property changed event of layer visibility
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LayerVisibilityManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each property name maps to one or two layer types, and names not listed here are
            // ignored. The first branches go through SetLayersVisibilityFor, which changes
            // IsLayerInfoVisible; the later ones go through SetLayerVisibilityOnly, which calls
            // SetLayerVisibility instead. Only controllers already cached are touched; a
            // controller built later takes its starting IsLayerInfoVisible values from
            // LayerVisibilityManager in CreateFixedLayerInfosForUI.
            if (e.PropertyName == "IsMyRoomLinkExistInProject")
            {
                // The grouped UI entries hold the same objects as the flat list, so changing them
                // here also updates what the visibility page shows, without walking
                // layerGroupInfoMap.
                SetLayersVisibilityFor(LayerType.MyRoomLinkConnections, Singleton<LayerVisibilityManager>.Instance.IsMyRoomLinkExistInProject);
            }
            else if (e.PropertyName == "IsStandaloneLinkExistInProject")
            {
                SetLayersVisibilityFor(LayerType.StandaloneLinkConnection, Singleton<LayerVisibilityManager>.Instance.IsStandaloneLinkExistInProject);
            }
            else if (e.PropertyName == "IsQuantumLinkExistInProject")
            {
                SetLayersVisibilityFor(LayerType.QuantumLinkConnection, Singleton<LayerVisibilityManager>.Instance.IsQuantumLinkExistInProject);
            }
            else if (e.PropertyName == "IsETPLinkExistInProject")
            {
                SetLayersVisibilityFor(LayerType.ETPLinkConnection, Singleton<LayerVisibilityManager>.Instance.IsETPLinkExistInProject);
            }
            else if (e.PropertyName == "IsSmartFixtureExistInProject")
            {
                SetLayersVisibilityFor(LayerType.SmartFixture, Singleton<LayerVisibilityManager>.Instance.IsSmartFixtureExistInProject);
            }
            else if (e.PropertyName == "IsNonSmartFixtureExistInProject" || e.PropertyName == "IsLoadOwnerDeviceExistInProject")
            {
                // Non-smart fixtures have two sources, so a change to either property recomputes
                // from both flags. For example, IsNonSmartFixtureExistInProject false with
                // IsLoadOwnerDeviceExistInProject true still gives true; the layer turns off only
                // when both are false. CreateFixedLayerInfosForUI uses the same OR when it first
                // builds the entry.
                SetLayersVisibilityFor(LayerType.NonSmartFixture, 
                    Singleton<LayerVisibilityManager>.Instance.IsNonSmartFixtureExistInProject || Singleton<LayerVisibilityManager>.Instance.IsLoadOwnerDeviceExistInProject);
            }
            else if (e.PropertyName == "IsLimelightLinkExistInProject")
            {
                // The link connection layer and the link area layer of this family are switched
                // from one flag, so when the flag turns false both are switched off together.
                var layerVisible = Singleton<LayerVisibilityManager>.Instance.IsLimelightLinkExistInProject;
                SetLayerVisibilityOnly(LayerType.LimelightLinkConnection, layerVisible);
                SetLayerVisibilityOnly(LayerType.LimelightLinkArea, layerVisible);
            }
            else if (e.PropertyName == "IsOblaniaLinkExistInProject")
            {
                // OblaniaLinkConnection and OblaniaLinkArea always get the same value here. This
                // matches how CreateFixedLayerInfosForUI seeds both from
                // IsOblaniaLinkExistInProject.
                var layerVisible = Singleton<LayerVisibilityManager>.Instance.IsOblaniaLinkExistInProject;
                SetLayerVisibilityOnly(LayerType.OblaniaLinkConnection, layerVisible);
                SetLayerVisibilityOnly(LayerType.OblaniaLinkArea, layerVisible);
            }
            else if (e.PropertyName == "IsPoEConnectionExistInProject")
            {
                var layerVisible = Singleton<LayerVisibilityManager>.Instance.IsPoEConnectionExistInProject;
                SetLayerVisibilityOnly(LayerType.PoEConnection, layerVisible);
            }
            else if (e.PropertyName == "IsClearConnectTypeXLinkExistInProject")
            {
                // The TypeX link connection and link area share this one flag.
                var layerVisible = Singleton<LayerVisibilityManager>.Instance.IsClearConnectTypeXLinkExistInProject;
                SetLayerVisibilityOnly(LayerType.ClearConnectTypeXLinkConnection, layerVisible);
                SetLayerVisibilityOnly(LayerType.ClearConnectTypeXLinkArea, layerVisible);
            }
            else if (e.PropertyName == "DoesCCXDeviceExistInProject")
            {
                var layerVisible = Singleton<LayerVisibilityManager>.Instance.DoesCCXDeviceExistInProject;
                // ClearConnectTypeXArea follows DoesCCXDeviceExistInProject on its own, so it can
                // differ from the TypeX link area above.
                SetLayerVisibilityOnly(LayerType.ClearConnectTypeXArea, layerVisible);
            }
            else if (e.PropertyName == "IsOblaniaNodeExistInProject")
            {
                // OblaniaDownLinkRelayRoute follows the node flag, not the link flag, even though it
                // sits in the same coverage group as OblaniaLinkArea.
                var layerVisible = Singleton<LayerVisibilityManager>.Instance.IsOblaniaNodeExistInProject;
                SetLayerVisibilityOnly(LayerType.OblaniaDownLinkRelayRoute, layerVisible);
            }
            else if (e.PropertyName == "IsOblaniaLinearFixturePresent")
            {
                var layerVisible = Singleton<LayerVisibilityManager>.Instance.IsOblaniaLinearFixturePresent;
                SetLayerVisibilityOnly(LayerType.OblaniaLinearFixture, layerVisible);
            }
            else if (e.PropertyName == "IsLimelightDevicesPresent")
            {
                // LimelightDeviceCoverage follows IsLimelightDevicesPresent, independently of
                // LimelightLinkArea, which follows the link flag.
                var layerVisible = Singleton<LayerVisibilityManager>.Instance.IsLimelightDevicesPresent;
                SetLayerVisibilityOnly(LayerType.LimelightDeviceCoverage, layerVisible);
            }
            else if (e.PropertyName == "DoesSupportsPowerAssignment")
            {
                // PowerAssignmentWarning follows a capability flag rather than an existence flag,
                // and it is the last property name handled.
                var layerVisible = Singleton<LayerVisibilityManager>.Instance.DoesSupportsPowerAssignment;
                SetLayerVisibilityOnly(LayerType.PowerAssignmentWarning, layerVisible);
            }
        }

        /// <summary>
        /// Use this api to update layer visibility for any layer for any control.
        /// </summary>
        /// <param name="layerType">layer type for which visibility to be changed</param>
        /// <param name="isVisible">true to make it visible</param>
        void SetLayerVisibilityOnly(LayerType layerType, bool isVisible)
        {
            // Selects across every cached controller, so one call updates the Plan, Report and any
            // other canvas at once. Owner-specific dynamic layers of this type are included
            // because they live in the same lists. The query is enumerated lazily, so the maps
            // must not gain or lose entries while SetLayerVisibility runs, or enumeration would
            // throw.
            var layerInfosForType = layerControllerInfosMap.SelectMany(infoMap => infoMap.Value).Where(layerInfo => 
                    layerInfo.Type == layerType);
            foreach (var layerInfo in layerInfosForType)
            {
                layerInfo.SetLayerVisibility(isVisible);
            }
        }

        /// <summary>
        /// To update layer visibility to each control
        /// </summary>
        /// <param name="layerType"></param>
        /// <param name="isVisible"></param>
        void SetLayersVisibilityFor(LayerType layerType, bool isVisible, bool? setLayerState = false)
        {
            // Unlike SetLayerVisibilityOnly, this sets IsLayerInfoVisible, the flag the UI entries
            // carry, and can also force HideStyle. setLayerState defaults to false, so the
            // HideStyle branch runs only when a caller passes true and the layer is being hidden.
            // Passing null behaves like false.
            var layerInfosForType = layerControllerInfosMap.SelectMany(infoMap => infoMap.Value).Where(layerInfo => 
                    layerInfo.Type == layerType).ToList();//Use ToList to update the collection, otherwise updating will cause an exception during enumeration 
            foreach (var layerInfo in layerInfosForType)
            {
                layerInfo.IsLayerInfoVisible = isVisible;
                // Example: isVisible false with setLayerState true sets HideStyle. isVisible true
                // with setLayerState true leaves LayerState untouched, so showing a layer again
                // does not restore an earlier state.
                if (setLayerState.HasValue && setLayerState.Value && !isVisible) // hide style as layer is hidden
                {
                    layerInfo.LayerState = LayerState.HideStyle;
                }
            }
        }

        /// <summary>
        /// Returns the list of layerinfos associated with the given layer controller 
        /// </summary>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public IEnumerable<LayerInfo> GetLayerInfos(LayerControlerType controllerType)
        {
            // The cached list itself is returned, not a copy, so dynamic layers appended later by
            // GetLayerForOwner show up in a list a caller already holds.
            if (layerControllerInfosMap.ContainsKey(controllerType))
            {
                return layerControllerInfosMap[controllerType];
            }
            //There are layerinfos created only for Plan, created and store them
            bool forReport = controllerType != LayerControlerType.Plan;
            // This one call creates both the flat list and the grouped UI list for the controller.
            CreateFixedLayerInfos(controllerType, forReport);

            return layerControllerInfosMap[controllerType];
        }

        /// <summary>
        /// Gets the list of layer info used in layer visibility UI
        /// </summary>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public IEnumerable<LayerInfo> GetFixedLayerInfosForUI(LayerControlerType controllerType)
        {
            // Grouped entries are built alongside the flat list, so whichever of GetLayerInfos or
            // GetFixedLayerInfosForUI is called first for a controller builds both.
            if (layerGroupInfoMap.ContainsKey(controllerType))
            {
                return layerGroupInfoMap[controllerType];
            }
            //There are layerinfos created only for Plan, created and store them
            //means if we didnt create layerinfo objects to PlanCanvas, dont create them for others
            CreateFixedLayerInfos(controllerType, controllerType != LayerControlerType.Plan);
            return layerGroupInfoMap[controllerType];
        }

        /// <summary>
        /// Returns the layerinfo for the given owner id
        /// </summary>
        /// <param name="controllerType">Designates the canvas</param>
        /// <param name="layerType">Layer type for which we need to find layerinfo</param>
        /// <param name="layerOwner">Owner of the layer</param>
        public LayerInfo GetLayerInfo(LayerControlerType controllerType, LayerType layerType, ILayerOwner layerOwner = null)
        {
            // With an owner, the lookup, and possibly the creation, goes to GetLayerForOwner.
            // Without one, only fixed layers count, because the filter below skips every entry
            // that carries an OwnerId.
            if (layerOwner != null)
            {
                return GetLayerForOwner(controllerType, layerType, layerOwner);
            }

            // Returns null when no fixed layer of this type exists, for example
            // AdminSequenceOrdering when the product does not pass IsQAdminSupported. Other
            // callers in this class dereference the result only for types that are always created.
            return GetLayerInfos(controllerType).FirstOrDefault(item => item.Type == layerType && !item.OwnerId.HasValue);
        }

        /// <summary>
        /// Return the layer type based on Coverage Drawing Info Layer type and Device's Modelinfo Properties for Rf Device's RF Range Shape.
        /// For RF Devices returns RFCoverageRange,AppliedScenesCoverageRange or rfDeviceRange layer type based on ModelInfo Properties.
        /// For Others returns LayerType.Child.
        /// </summary>
        /// <returns></returns>
        public LayerType GetLayerType(CoverageInfo coverageInfo, ModelInfo modelInfo)
        {
            // Checks run in a fixed priority and the first match wins. For example, drawing infos
            // holding both RFRange and Occupancy give AppliedScenesCoverageRange. RFRange alone
            // gives RFCoverageRange when IsRFRangeApplicableForDevice is true and RFDeviceRange
            // otherwise. modelInfo is consulted only in the RFRange branch, because && stops at
            // the first false operand.
            if (coverageInfo.CoverageDrawingInfos.Any(c => c.CoverageType == CoverageType.SceneCoverage || c.CoverageType == CoverageType.Occupancy))
            {
                return LayerType.AppliedScenesCoverageRange;
            }         
            else if (coverageInfo.CoverageDrawingInfos.Any(c => c.CoverageType == CoverageType.RFRange) && modelInfo.IsRFRangeApplicableForDevice())
            {
                return LayerType.RFCoverageRange;       
            }
            else if (coverageInfo.CoverageDrawingInfos.Any(c => c.CoverageType == CoverageType.RFRange))
            {
                // This branch is reached only when RFRange is present but the device check failed,
                // so any RFRange coverage lands on one of the two RF layers.
                return LayerType.RFDeviceRange;
            }
            else if (coverageInfo.CoverageDrawingInfos.Any(c => c.CoverageType == CoverageType.OblaniaLightRange))
            {
                return LayerType.OblaniaLinkArea;
            }
            else if (coverageInfo.CoverageDrawingInfos.Any(c => c.CoverageType == CoverageType.OblaniaNodeRange))
            {
                return LayerType.OblaniaDownLinkRelayRoute;
            }
            else if (coverageInfo.CoverageDrawingInfos.Any(c => c.CoverageType == CoverageType.LightRange))
            {
                return LayerType.LimelightLinkArea;
            }
            else if (coverageInfo.CoverageDrawingInfos.Any(c => c.CoverageType == CoverageType.LimelightLightRange))
            {
                return LayerType.LimelightDeviceCoverage;
            }
            else if (coverageInfo.CoverageDrawingInfos.Any(c => c.CoverageType == CoverageType.MainsLightRange))
            {
                return LayerType.ClearConnectTypeXLinkArea;
            }
            else if (coverageInfo.CoverageDrawingInfos.Any(c => c.CoverageType == CoverageType.MainsSensorRange))
            {
                return LayerType.ClearConnectTypeXArea;
            }
            // An empty CoverageDrawingInfos, or one holding only types not listed above, falls
            // through to the general Child layer.
            return LayerType.Child;
        }

        /// <summary>
        /// Return the layer type based on Coverage Drawing Info Layer type and Device's Modelinfo Properties for Rf Device's RF Range Shape.
        /// For RF Devices returns RFCoverageRange,AppliedScenesCoverageRange or rfDeviceRange layer type based on ModelInfo Properties.
        /// For Others returns LayerType.Child.
        /// </summary>
        public IEnumerable<LayerType> GetCoverageLayerTypes(IList<ModelInfo> modelInfos)
        {
            // Collects the distinct coverage layer types of all models, in first-seen order.
            // Example: model A gives [RFCoverageRange, OblaniaLinkArea] and model B gives
            // [OblaniaLinkArea, ClearConnectTypeXArea], so the result is [RFCoverageRange,
            // OblaniaLinkArea, ClearConnectTypeXArea]. A null list gives an empty result.
            var layerTypes = new List<LayerType>();
            if (modelInfos != null)
            {
                foreach (var modelInfo in modelInfos)
                {
                    var layers = GetLayerType(modelInfo);
                    foreach (var layer in layers)
                    {
                        // The Contains check drops repeats while keeping each type where it first
                        // appeared.
                        if (!layerTypes.Contains(layer))
                        {
                            layerTypes.Add(layer);
                        }
                    }
                }
            }
            return layerTypes;
        }

        /// <summary>
        /// Return the layer type based on Coverage Drawing Info Layer type and Device's Modelinfo Properties for Rf Device's RF Range Shape.
        /// For RF Devices returns RFCoverageRange,AppliedScenesCoverageRange or rfDeviceRange layer type based on ModelInfo Properties.
        /// For Others returns LayerType.Child.
        /// </summary>
        List<LayerType> GetLayerType(ModelInfo modelInfo)
        {
            // Unlike the CoverageInfo overload, every check here runs on its own, so one model can
            // yield several layer types. There is no RFDeviceRange fallback and no Child default:
            // a model whose RF range is not applicable, or that has no sensor coverage,
            // contributes nothing. Each check looks through all SensorCoverageInfos and their
            // drawing infos.
            var layerTypes = new List<LayerType>();
            if (modelInfo.SensorCoverageInfos.Any(c => c.CoverageDrawingInfos.Any(d => d.CoverageType == CoverageType.SceneCoverage || d.CoverageType == CoverageType.Occupancy)))
            {
                layerTypes.Add(LayerType.AppliedScenesCoverageRange);
            }
            // Example: a model with RFRange and SceneCoverage drawing infos and
            // IsRFRangeApplicableForDevice true yields [AppliedScenesCoverageRange,
            // RFCoverageRange]. With the device check false it yields only
            // [AppliedScenesCoverageRange].
            if (modelInfo.SensorCoverageInfos.Any(c => c.CoverageDrawingInfos.Any(d => d.CoverageType == CoverageType.RFRange)) && modelInfo.IsRFRangeApplicableForDevice())
            {
                layerTypes.Add(LayerType.RFCoverageRange);
            }
            if (modelInfo.SensorCoverageInfos.Any(c => c.CoverageDrawingInfos.Any(d => d.CoverageType == CoverageType.OblaniaLightRange)))
            {
                layerTypes.Add(LayerType.OblaniaLinkArea);
            }
            if (modelInfo.SensorCoverageInfos.Any(c => c.CoverageDrawingInfos.Any(d => d.CoverageType == CoverageType.OblaniaNodeRange)))
            {
                layerTypes.Add(LayerType.OblaniaDownLinkRelayRoute);
            }
            if (modelInfo.SensorCoverageInfos.Any(c => c.CoverageDrawingInfos.Any(d => d.CoverageType == CoverageType.LightRange)))
            {
                layerTypes.Add(LayerType.LimelightLinkArea);
            }
            if (modelInfo.SensorCoverageInfos.Any(c => c.CoverageDrawingInfos.Any(d => d.CoverageType == CoverageType.LimelightLightRange)))
            {
                layerTypes.Add(LayerType.LimelightDeviceCoverage);
            }
            if (modelInfo.SensorCoverageInfos.Any(c => c.CoverageDrawingInfos.Any(d => d.CoverageType == CoverageType.MainsLightRange)))
            {
                layerTypes.Add(LayerType.ClearConnectTypeXLinkArea);
            }
            if (modelInfo.SensorCoverageInfos.Any(c => c.CoverageDrawingInfos.Any(d => d.CoverageType == CoverageType.MainsSensorRange)))
            {
                layerTypes.Add(LayerType.ClearConnectTypeXArea);
            }
            return layerTypes;
        }

        /// <summary>
        /// Tries to find a layer of the given controller type, with the given layer type for the layer owner provided, if it does not exist, then
        /// creates a new layer of the given layer type for the given layer owner.
        /// </summary>
        /// <param name="controllerType">Designates the canvas for which the layer info needs to be returned</param>
        /// <param name="layerType">Layer type</param>
        /// <param name="layerOwner">Layer Owner</param>
        /// <returns></returns>
        LayerInfo GetLayerForOwner(LayerControlerType controllerType, LayerType layerType, ILayerOwner layerOwner)
        {
            // GetLayerInfos builds the controller's fixed layers first if needed, which also makes
            // sure the dictionary entry used by the Add below exists. A layer is reused only when
            // both the owner Id and the layer type match, so one owner can have several dynamic
            // layers, one per type.
            var layerInfo = GetLayerInfos(controllerType).FirstOrDefault(info => info.OwnerId == layerOwner.Id && info.Type == layerType);
            if (layerInfo == null)
            {
                //If its null that means, we didnt find the given layer, hence, create a new layer info for it and add it to cache
                //Dynamic layer can be created for Plan or Report or Package only
                var viewType = controllerType == LayerControlerType.Plan ?
                    "DisplayState" :
                    "ReportDisplayState";
                // Plan canvases bind dynamic layers to the DisplayState view type and every other
                // controller to ReportDisplayState, following the same Plan-versus-report split as
                // GetLayerInfos.
                layerInfo = new LayerInfo("Dynamic", layerType, layerOwner, viewType);
                // The new layer goes only into the flat list, not into layerGroupInfoMap. It
                // therefore gets no entry on the visibility page, but visibility updates still
                // reach it and it is disposed with the controller's list.
                layerControllerInfosMap[controllerType].Add(layerInfo);
            }
            return layerInfo;
        }

        /// <summary>
        /// Remove the given layer
        /// </summary>
        /// <param name="controllerType"></param>
        public void RemoveLayerInfos(LayerControlerType controllerType)
        {
            // Each list is disposed entry by entry before its key is removed, and controller types
            // not cached are ignored. Afterwards, the next GetLayerInfos or
            // GetFixedLayerInfosForUI call rebuilds a fresh set from the current preferences and
            // product settings.
            if (layerControllerInfosMap.ContainsKey(controllerType))
            {
                foreach (var layerInfo in layerControllerInfosMap[controllerType])
                {
                    layerInfo.Dispose();
                }
                layerControllerInfosMap.Remove(controllerType);
            }

            // The group list is handled in its own pass because it holds the group header entries
            // created only for the UI.
            if (layerGroupInfoMap.ContainsKey(controllerType))
            {
                foreach (var layerInfo in layerGroupInfoMap[controllerType])
                {
                    layerInfo.Dispose();
                }
                layerGroupInfoMap.Remove(controllerType);
            }
        }

        /// <summary>
        /// This method creates all the layers that are known, hence they are created at the initial time.
        /// </summary>
        private void CreateFixedLayerInfos(LayerControlerType controllerType, bool forReport)
        {
            // Builds every fixed layer for one controller, stores the flat list in
            // layerControllerInfosMap and then the grouped list in layerGroupInfoMap.
            // Dictionary.Add throws if the key is already present, so both callers check the maps
            // first.
            List<LayerInfo> layerInfos = new List<LayerInfo>();
            // Plan canvases keep the configured default shape opacity for the background layer.
            double backgroundLayerOpacity = Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.Opacity;
            //Reports take the background transparency from the preferences
            if (forReport)
            {
                // Report canvases read the opacity from an application preference stored as a
                // percentage. Report and ReportPackage use ReportBackgroundTransparency; any other
                // non-Plan controller uses CanvasBackgroundTransparency.
                PreferenceInfoType transparencyPreferenceId = PreferenceInfoType.CanvasBackgroundTransparency;
                if (controllerType == LayerControlerType.Report || controllerType == LayerControlerType.ReportPackage)
                {
                    transparencyPreferenceId = PreferenceInfoType.ReportBackgroundTransparency;
                }
                // The stored value is parsed with the invariant culture and divided by 100, so a
                // value of 40 becomes an opacity of 0.4. A null value converts to 0, and a
                // non-numeric string throws FormatException.
                backgroundLayerOpacity = Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(transparencyPreferenceId, PreferenceTypes.Application), CultureInfo.InvariantCulture) / 100d;
            }
            //The layers has to be created even before any drawing happens
            //Create Pseudo showing layer, it cannot be hidden using preferences
            CreateLayersWithoutPreference(layerInfos, backgroundLayerOpacity);

            // Report layers get this Unknown ID instead of one of the plan preference IDs used
            // below. The Cloud layer uses the same value on every canvas.
            PreferenceInfoType preferenceId = PreferenceInfoType.Unknown;
            // True only for a user whose channel types pass IsOnlyViveChannel and only while
            // NameAndCalloutOnlyView has no stored application value; once that preference has a
            // value, this is false.
            bool nameAndCalloutOnlyViewActive = UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyViveChannel() 
                                                && !Singleton<PreferenceManager>.Instance.DoesPreferenceValueExist(PreferenceInfoType.NameAndCalloutOnlyView, PreferenceTypes.Application);

            // On plan canvases the RF coverage layer is bound to the NameAndCalloutOnlyView
            // preference rather than a coverage preference, which ties it to the same setting
            // checked above.
            CoverageRangeLayerInfo rfCoverageRangeLayerInfo = new CoverageRangeLayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_RF_COVERAGE_RANGE),
                                                                                    LayerType.RFCoverageRange,
                                                                                    forReport ? preferenceId : PreferenceInfoType.NameAndCalloutOnlyView);
            CoverageRangeLayerInfo coverageForIlluminationLayerInfo = new CoverageRangeLayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_COVERAGE_FOR_ILLUMINATION),
                                                                                    LayerType.AppliedScenesCoverageRange,
                                                                                    forReport ? preferenceId : PreferenceInfoType.SceneCoverage);
            // In that case both the RF coverage layer and the illumination coverage layer start in
            // HideStyle, set before they are added to the list.
            if (nameAndCalloutOnlyViewActive)
            {
                rfCoverageRangeLayerInfo.LayerState = LayerState.HideStyle;
                coverageForIlluminationLayerInfo.LayerState = LayerState.HideStyle;
            }
            layerInfos.Add(rfCoverageRangeLayerInfo);
            layerInfos.Add(coverageForIlluminationLayerInfo);
            layerInfos.Add(new CoverageRangeLayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_LIMELIGHT_LINK_AREA),
                                                                                    LayerType.LimelightLinkArea,
                                                                                    forReport ? preferenceId : PreferenceInfoType.LimelightLinkArea));
            layerInfos.Add(new CoverageRangeLayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_CONTROL_COVERAGE),
                                                                                    LayerType.LimelightDeviceCoverage,
                                                                                    forReport ? preferenceId : PreferenceInfoType.LimelightDeviceCoverage));
            layerInfos.Add(new CoverageRangeLayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_KETRALINK_AREA),
                                                                                    LayerType.OblaniaLinkArea,
                                                                                    forReport ? preferenceId : PreferenceInfoType.OblaniaLinkArea));
            layerInfos.Add(new CoverageRangeLayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_KETRADOWNLINK_ROUTES),
                                                                                    LayerType.OblaniaDownLinkRelayRoute,
                                                                                    forReport ? preferenceId : PreferenceInfoType.OblaniaDownlinkRelay));
            // Fixture and occupancy layers are plain LayerInfo, while the range and link-area
            // layers above and the TypeX areas below use CoverageRangeLayerInfo.
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_FIXTURES),
                                                                                    LayerType.Fixture,
                                                                                    forReport ? preferenceId : PreferenceInfoType.FixtureDisplay));
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_COVERAGE_OCCUPANCY),
                                                                                    LayerType.OccupancyCoverage,
                                                                                    forReport ? preferenceId : PreferenceInfoType.OccupancyCoverageLayerState));

            // Residential products label the SmartFixture layer with LABEL_SMART_LIGHTS; every
            // other product type uses LABEL_SMART.
            I18NStringKey smartFixtureLabelKey = GulliverConfiguration.Instance.ProductType == ProductType.Residential ? I18NStringKey.LABEL_SMART_LIGHTS : I18NStringKey.LABEL_SMART;
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(smartFixtureLabelKey),
                                                                                    LayerType.SmartFixture,
                                                                                    forReport ? preferenceId : PreferenceInfoType.SmartFixture));
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_LOAD_AND_TEMPLATE_INFORMATION),
                                                                                    LayerType.LoadAndTemplateInformation,
                                                                                    forReport ? preferenceId : PreferenceInfoType.LoadAndTemplateInformation));
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_COVERAGE_ENHANCEDOCCUPANCY),
                                                                                    LayerType.EnhancedOccupancyCoverage,
                                                                                    forReport ? preferenceId : PreferenceInfoType.EnhancedOccupancy));
            layerInfos.Add(new CoverageRangeLayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_TYPEX_LINK_AREA),
                                                                                    LayerType.ClearConnectTypeXLinkArea,
                                                                                    forReport ? preferenceId : PreferenceInfoType.TypeXLinkArea));
            layerInfos.Add(new CoverageRangeLayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_TYPEX_AREA),
                                                                                    LayerType.ClearConnectTypeXArea,
                                                                                    forReport ? preferenceId : PreferenceInfoType.TypeXArea));

            // LevelName is created here but added after StampNote, so StampNote comes before
            // LevelName in the flat list.
            LayerInfo levelNameLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_LEVEL_NAME),
                                                                                                       LayerType.LevelName,
                                                                                                       forReport ? preferenceId : PreferenceInfoType.LevelNameAndFooter);
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_STAMP_NOTE),
                                                                                    LayerType.StampNote,
                                                                                    forReport ? preferenceId : PreferenceInfoType.StampNote));
            layerInfos.Add(levelNameLayerInfo);
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_WIRE_BOXES),
                                                                                    LayerType.WireBox,
                                                                                    forReport ? preferenceId : PreferenceInfoType.WireBoxes));
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_CONTROL_DEVICES),
                                                                                    LayerType.ControlDevice,
                                                                                    forReport ? preferenceId : PreferenceInfoType.ControlDevices));
            // The NonSmartFixture layer carries the LABEL_OTHERS text and the OtherFixtures
            // preference. Its visibility is driven by two flags, both in the handler and in
            // CreateFixedLayerInfosForUI.
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_OTHERS),
                                                                                    LayerType.NonSmartFixture,
                                                                                    forReport ? preferenceId : PreferenceInfoType.OtherFixtures));
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_LIMELIGHT_LINK_CONNECTIONS20),
                                            LayerType.LimelightLinkConnection,
                                                             forReport ? preferenceId : PreferenceInfoType.LimelightConnectionLayerState));
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_KETRALINK_CONNECTIONS),
                                            LayerType.OblaniaLinkConnection,
                                                             forReport ? preferenceId : PreferenceInfoType.OblaniaConnectionLayerState));
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.CONNECTION_TYPEX_LINK_CONNECTIONS),
                                         LayerType.ClearConnectTypeXLinkConnection,
                                                          forReport ? preferenceId : PreferenceInfoType.TypeXlink));
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.CONNECTION_POE_CONNECTIONS),
                                         LayerType.PoEConnection,
                                                          forReport ? preferenceId : PreferenceInfoType.PoEConnectionState));

            // Riser and CrossFloorConnection share the RiserLayerState preference. The riser layer is
            // registered as a child of the cross-floor layer before either is added to the list.
            LayerInfo riserLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_RISER_DIAGRAMS),
                                                                                    LayerType.Riser,
                                                                                    forReport ? preferenceId : PreferenceInfoType.RiserLayerState);

            LayerInfo crossFloorConnectionLayerInfo = new LayerInfo("CrossFloorConnection",
                LayerType.CrossFloorConnection, forReport ? preferenceId : PreferenceInfoType.RiserLayerState);
            crossFloorConnectionLayerInfo.Add(riserLayerInfo);

            layerInfos.Add(riserLayerInfo);
            layerInfos.Add(crossFloorConnectionLayerInfo);

            // Both daylight layers use DaylightSensorSupported on every canvas, ignoring
            // forReport, so report canvases keep this preference binding too. The connection layer
            // is made a child of the row connection layer.
            LayerInfo daylightRowConnectionLayerInfo = new LayerInfo("DaylightRowConnection",
                LayerType.DaylightRowConnection, PreferenceInfoType.DaylightSensorSupported);

            LayerInfo daylightConnectionLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_DAYLIGHT_CONNECTION),
                LayerType.DaylightConnection, PreferenceInfoType.DaylightSensorSupported);

            daylightRowConnectionLayerInfo.Add(daylightConnectionLayerInfo);
            layerInfos.Add(daylightConnectionLayerInfo);
            layerInfos.Add(daylightRowConnectionLayerInfo);

            LayerInfo quantumLinkLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_PROMPT_CONNECTIONS),
                                            LayerType.QuantumLinkConnection,
                                                             forReport ? preferenceId : PreferenceInfoType.QuantumLinkConnectionState);
            layerInfos.Add(quantumLinkLayerInfo);
            // LabelsAndCallouts and ChildBlox below share the same display text but are bound to
            // different preferences, LabelsAndCalloutskey and LabelBlox.
            LayerInfo labelsAndCalloutsLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_CALLOUTS_AND_LABEL_BLOX),
                                                                                                       LayerType.LabelsAndCallouts,
                                                                                                       forReport ? preferenceId : PreferenceInfoType.LabelsAndCalloutskey);
            layerInfos.Add(labelsAndCalloutsLayerInfo);
            LayerInfo oblaniaLinearFixtureLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_OBLANIA_LINEAR_FIXTURES),
                                            LayerType.OblaniaLinearFixture,
                                                             forReport ? preferenceId : PreferenceInfoType.OblaniaLinearFixture);
            layerInfos.Add(oblaniaLinearFixtureLayerInfo);
            // StandaloneLinkConnection is the layer labelled as non-ETP connections and bound to
            // StandaloneQSLinkConnectionState. MyRoomLinkConnections below uses the MyRoomLinkConnectionState
            // preference.
            LayerInfo nonETPLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_NON_ETP_CONNECTIONS),
                                            LayerType.StandaloneLinkConnection,
                                                             forReport ? preferenceId : PreferenceInfoType.StandaloneQSLinkConnectionState);
            layerInfos.Add(nonETPLayerInfo);
            LayerInfo myRoomLinkLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_MY_ROOM_LINK_SUPERSERVER_CONNECTIONS),
                                                                                    LayerType.MyRoomLinkConnections,
                                                                                    forReport ? preferenceId : PreferenceInfoType.MyRoomLinkConnectionState);
            layerInfos.Add(myRoomLinkLayerInfo);
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_ETP_CONNECTIONS),
                                            LayerType.ETPLinkConnection,
                                                             forReport ? preferenceId : PreferenceInfoType.ETPConnection));
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_POWER_ASSIGNMENT),
                LayerType.PowerAssignmentWarning, forReport ? preferenceId : PreferenceInfoType.PowerAssignmentWarning));
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_CALLOUTS_AND_LABEL_BLOX),
                                            LayerType.ChildBlox,
                                                             forReport ? preferenceId : PreferenceInfoType.LabelBlox));

            // The callout connection line layer holds the EDU callout layer as its child, and both
            // use the EDUCalloutLayerState preference. The callout layer is also the one CreateFixedLayerInfosForUI
            // may show as a top-level entry.
            LayerInfo eDUCalloutLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_EDU_WITH_VALIDATION_MESSAGE),
                                                                                         LayerType.EDUCallout,
                                                                                         forReport ? preferenceId : PreferenceInfoType.EDUCalloutLayerState);
            LayerInfo eDUCalloutConnectionLineLayerInfo = new LayerInfo("EDU Callout Connection Line",
                                                                                         LayerType.EDUCalloutConnectionLine,
                                                                                         forReport ? preferenceId : PreferenceInfoType.EDUCalloutLayerState);
            eDUCalloutConnectionLineLayerInfo.Add(eDUCalloutLayerInfo);
            layerInfos.Add(eDUCalloutLayerInfo);
            layerInfos.Add(eDUCalloutConnectionLineLayerInfo);

            // This layer has no preference. It starts in HideStyle on report canvases and in
            // LayerState.None on plan canvases.
            var areaTemplateWarningLayerInfo = new LayerInfo("Area Template Warning", LayerType.AreaTemplateChildWarning)
            {
                LayerState = forReport ? LayerState.HideStyle : LayerState.None
            };
            layerInfos.Add(areaTemplateWarningLayerInfo);

            // Technicalcomments always uses the TechnicalNotes preference, whatever the canvas
            // type.
            LayerInfo technicalComments = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_TECHNICAL_NOTES),
                                                                                         LayerType.Technicalcomments,
                                                                                         PreferenceInfoType.TechnicalNotes);

            // On plan canvases this layer follows the AdminFromWarning preference; on report
            // canvases it gets the Unknown ID.
            LayerInfo adminFromWarningLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SHADE_ADMIN_LABEL_WARNING),
                                                                                    LayerType.AdminFromWarning,
                                                                                    forReport ? preferenceId : PreferenceInfoType.AdminFromWarning);

            // hide Admin From warning layer in reports.
            if (forReport)
            {
                adminFromWarningLayerInfo.LayerState = LayerState.HideStyle;
            }

            layerInfos.Add(technicalComments);
            layerInfos.Add(adminFromWarningLayerInfo);

            // AdminSequenceOrdering exists only for product types that pass IsQAdminSupported,
            // which is why CreateFixedLayerInfosForUI checks its lookup for null. It is always
            // bound to its own preference, even on reports.
            if (GulliverConfiguration.Instance.ProductType.IsQAdminSupported())
            {
                LayerInfo adminSequenceOrderLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ADMIN_BLOCK_ADMIN_SEQ_ORDERING_LABEL),
                                                                                         LayerType.AdminSequenceOrdering,
                                                                                         PreferenceInfoType.AdminSequenceOrdering);
                layerInfos.Add(adminSequenceOrderLayerInfo);
            }

            //Cloud layer is used to render Cloud Annotation fixed shape, this will always be displayed.
            var cloudLayerInfo = new LayerInfo("Cloud", LayerType.Cloud, preferenceId) { LayerState = LayerState.None };
            layerInfos.Add(cloudLayerInfo);

            // The flat list must be stored before the UI groups are built.
            // CreateFixedLayerInfosForUI fetches its children through GetLayerInfo; with no stored
            // entry, that call would start building the same controller again from inside itself.
            layerControllerInfosMap.Add(controllerType, layerInfos);

            //Create layerinfos for UI groups
            IList<LayerInfo> layerGroupInfos = CreateFixedLayerInfosForUI(controllerType);
            layerGroupInfoMap.Add(controllerType, layerGroupInfos);
        }

        /// <summary>
        /// Creates the layers that have no preference ID, so the preferences page cannot hide them,
        /// and appends them to the given list. It is static and uses only its arguments and the
        /// localized text lookup.
        /// </summary>
        static void CreateLayersWithoutPreference(List<LayerInfo> layerInfos, double backgroundLayerOpacity)
        {
            // The background layer is the only one here that takes the opacity computed by the
            // caller.
            layerInfos.Add(
                new BackgroundLayerInfo("Transparency", LayerType.Background, backgroundLayerOpacity));
            // Child is the general layer that GetLayerType returns for coverage not matched to a
            // specific layer type.
            layerInfos.Add(new LayerInfo("Child", LayerType.Child));
            layerInfos.Add(new LayerInfo("ActiveShapesForConnections", LayerType.ActiveShapesForConnections)); 
            layerInfos.Add(new LayerInfo("Popup", LayerType.Popup)); 
            layerInfos.Add(new LayerInfo("SelectionLayer", LayerType.Selection)); 
            layerInfos.Add(new LayerInfo("Adorner", LayerType.Adorner)); 
            layerInfos.Add(new LayerInfo("LoadName", LayerType.LoopName)); 
            layerInfos.Add(new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_TEXT_BOX),
                                                                                         LayerType.Textbox)); 
            layerInfos.Add(new LayerInfo("Note", LayerType.Note)); 
            LayerInfo eachLoadCircuitLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_LOADS),
                                                                                         LayerType.Load);
            layerInfos.Add(eachLoadCircuitLayerInfo);

           //Sensor Devices Layer for SC
            LayerInfo sensorDeviceInfo = new LayerInfo("SensorDevices", LayerType.SensorDevices);
            layerInfos.Add(sensorDeviceInfo);
            LayerInfo deviceWarningLayerInfo = new LayerInfo("DeviceWarningLayer", LayerType.DeviceWarningLayer);
            layerInfos.Add(deviceWarningLayerInfo);
            LayerInfo lTEModemWarningLayer = new LayerInfo("LTEModemLayer", LayerType.LTEModemLayer);
            layerInfos.Add(lTEModemWarningLayer);
            //ECO SENSOR layer for DCU
            LayerInfo ecoAndSensorLayerInfo = new LayerInfo("EcoAndSensorDevice", LayerType.EcoAndSensorDevice, ChildLayerStateOperation.Or);
            layerInfos.Add(ecoAndSensorLayerInfo);
            ecoAndSensorLayerInfo.Add(eachLoadCircuitLayerInfo);
            ecoAndSensorLayerInfo.Add(sensorDeviceInfo);
            layerInfos.Add(new LayerInfo("RFDeviceRangeLayer", LayerType.RFDeviceRange));
            layerInfos.Add(new LayerInfo("AlwaysOnCoverageRange", LayerType.AlwaysOnCoverageRange));
            layerInfos.Add(new LayerInfo("CoverageForSelectedAreaLayer", LayerType.CoverageForSelectedAreaRange));
            layerInfos.Add(new LayerInfo("RubberBandConnectionLine", LayerType.RubberBandConnectionLine));
            layerInfos.Add(new LayerInfo("MyRoomPanels", LayerType.MyRoomPanels));
            layerInfos.Add(new LayerInfo("LinkConnectionLayer", LayerType.LinkConnectionLayer));
            layerInfos.Add(new LayerInfo("TTapShapeLayer", LayerType.TTapShapesLayer));
            layerInfos.Add(new LayerInfo("Snapping", LayerType.Snapping));
            // The power information and measurement layers start in HideStyle, while the other
            // layers here keep whatever state LayerInfo gives by default.
            layerInfos.Add(new LayerInfo("Power Information Ballast", LayerType.PowerInformationBallast) { LayerState = LayerState.HideStyle });

            //power informtion layer for powerpacks
            LayerInfo powerinformationLayerInfo = new LayerInfo("Power Informaiton", LayerType.PowerInformation) { LayerState = LayerState.HideStyle };
            layerInfos.Add(powerinformationLayerInfo);

            //PPLayer Measuremnet layer for SC
            LayerInfo measurementLayerInfo = new LayerInfo("Measurement", LayerType.Measurement) { LayerState = LayerState.HideStyle };
            layerInfos.Add(measurementLayerInfo);

            //EDU warning layer
            LayerInfo edulayerInfo = new LayerInfo("EDU With ValidationMessage", LayerType.EDU) { LayerState = LayerState.None };
            layerInfos.Add(edulayerInfo);
          

            //EDU connection Line warning layer
            LayerInfo educonnectionLineinfo = new LayerInfo("EDU ConnectionLine With ValidationMessage", LayerType.EDUConnectionLine);
            edulayerInfo.LayerState = LayerState.None;
            layerInfos.Add(educonnectionLineinfo);
        }

        /// <summary>
        /// Create the information required to create layer visibility/preferences page UI for each canvas.
        /// </summary>
        private IList<LayerInfo> CreateFixedLayerInfosForUI(LayerControlerType controllerType)
        {
            // Builds the grouped entries for the visibility and preferences pages. Group headers
            // are new LayerInfo objects, but their children are the same layer objects as in the
            // flat list, fetched with GetLayerInfo. Toggling a child in the UI therefore changes
            // the canvas layer, and the handler's updates reach the UI. Which children appear
            // depends on product type checks and on the current LayerVisibilityManager flags.
            List<LayerInfo> layerInfos = new List<LayerInfo>();
            LayerInfo communicationsGroupLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_COMMUNICATIONS),
                                                                                                    LayerType.CommunicationGroup);
            //No preference for this entry
            communicationsGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.Technicalcomments));
            if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
            {
                LayerInfo levelNameLayerInfo = GetLayerInfo(controllerType, LayerType.LevelName);
                communicationsGroupLayerInfo.Add(levelNameLayerInfo);
                LayerInfo stampNoteLayerInfo = GetLayerInfo(controllerType, LayerType.StampNote);
                communicationsGroupLayerInfo.Add(stampNoteLayerInfo);
                communicationsGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.AdminFromWarning));
            }

            // This lookup returns null when the product does not pass IsQAdminSupported, because
            // CreateFixedLayerInfos then never creates the layer.
            LayerInfo adminSequenceOrderLayerInfo = GetLayerInfo(controllerType, LayerType.AdminSequenceOrdering);
            if (adminSequenceOrderLayerInfo != null)
            {
                communicationsGroupLayerInfo.Add(adminSequenceOrderLayerInfo);
            }

            layerInfos.Add(communicationsGroupLayerInfo);

            LayerInfo deviceGroupLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_DEVICES),
                                                                                    LayerType.Others);
            deviceGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.ControlDevice));

            // Wire boxes and non-smart fixtures appear only for products that pass
            // IsFixturesVisibleOnCanvas. Otherwise the NonSmartFixture layer still exists in the
            // flat list but has no UI entry.
            if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas())
            {
                deviceGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.WireBox));
                bool nonSmartFixutesGalaxy = Singleton<LayerVisibilityManager>.Instance.IsNonSmartFixtureExistInProject;
                bool nonSmartFixturescollectrService = Singleton<LayerVisibilityManager>.Instance.IsLoadOwnerDeviceExistInProject;
                var nonSmartFixtures = GetLayerInfo(controllerType, LayerType.NonSmartFixture);
                // Same OR as the handler: the entry is visible when either the non-smart fixture
                // flag or the load owner device flag is true.
                nonSmartFixtures.IsLayerInfoVisible = nonSmartFixutesGalaxy || nonSmartFixturescollectrService;
                deviceGroupLayerInfo.Add(nonSmartFixtures);
            }

            // From here on, each entry's IsLayerInfoVisible starts from its matching
            // LayerVisibilityManager flag, so link and fixture types absent from the project start
            // hidden in the UI. The handler keeps them in step afterwards.
            LayerInfo smartFixtures = GetLayerInfo(controllerType, LayerType.SmartFixture);
            smartFixtures.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsSmartFixtureExistInProject;
            deviceGroupLayerInfo.Add(smartFixtures);

            LayerInfo myRoomProcessorInfo = GetLayerInfo(controllerType, LayerType.MyRoomLinkConnections);
            myRoomProcessorInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsMyRoomLinkExistInProject;
            deviceGroupLayerInfo.Add(myRoomProcessorInfo);

            LayerInfo eTPInfo = GetLayerInfo(controllerType, LayerType.ETPLinkConnection);
            eTPInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsETPLinkExistInProject;
            deviceGroupLayerInfo.Add(eTPInfo);

            LayerInfo label = GetLayerInfo(controllerType, LayerType.LabelsAndCallouts);
            // Labels and callouts are always shown; no flag is behind them.
            label.IsLayerInfoVisible = true;
            deviceGroupLayerInfo.Add(label);
            
            LayerInfo nonETPInfo = GetLayerInfo(controllerType, LayerType.StandaloneLinkConnection);
            nonETPInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsStandaloneLinkExistInProject;
            deviceGroupLayerInfo.Add(nonETPInfo);

            LayerInfo quantumInfo = GetLayerInfo(controllerType, LayerType.QuantumLinkConnection);
            quantumInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsQuantumLinkExistInProject;
            deviceGroupLayerInfo.Add(quantumInfo);
            
            LayerInfo limelightLinkInfo = GetLayerInfo(controllerType, LayerType.LimelightLinkConnection);
            limelightLinkInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsLimelightLinkExistInProject;
            deviceGroupLayerInfo.Add(limelightLinkInfo);

            LayerInfo oblaniaLinkInfo = GetLayerInfo(controllerType, LayerType.OblaniaLinkConnection);
            oblaniaLinkInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsOblaniaLinkExistInProject;
            deviceGroupLayerInfo.Add(oblaniaLinkInfo);

            LayerInfo cCXLinkInfo = GetLayerInfo(controllerType, LayerType.ClearConnectTypeXLinkConnection);
            cCXLinkInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsClearConnectTypeXLinkExistInProject;
            deviceGroupLayerInfo.Add(cCXLinkInfo);

            LayerInfo cCXPoweInfo = GetLayerInfo(controllerType, LayerType.PoEConnection);
            cCXPoweInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsPoEConnectionExistInProject;
            deviceGroupLayerInfo.Add(cCXPoweInfo);

            LayerInfo oblaniaLightInfo = GetLayerInfo(controllerType, LayerType.OblaniaLinearFixture);
            oblaniaLightInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsOblaniaLinearFixturePresent;
            deviceGroupLayerInfo.Add(oblaniaLightInfo);

            // Riser gets no visibility flag and keeps the IsLayerInfoVisible it was created with.
            deviceGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.Riser));
            LayerInfo powerAssignment = GetLayerInfo(controllerType, LayerType.PowerAssignmentWarning);
            powerAssignment.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.DoesSupportsPowerAssignment;
            deviceGroupLayerInfo.Add(powerAssignment);

            layerInfos.Add(deviceGroupLayerInfo);

            // The information group uses LayerType.LoadInformation in both branches; only its
            // label differs. It reads fixture information when fixtures are visible on the canvas
            // and load information otherwise.
            LayerInfo informationGroupLayerInfo = null;
            if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas())
            {
                informationGroupLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_FIXTURE_INFORMATION),
                                                                                     LayerType.LoadInformation);
            }
            else
            {
                informationGroupLayerInfo
                    = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_LOAD_INFORMATION),
                                                                                     LayerType.LoadInformation);
            }

            informationGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.LoadAndTemplateInformation));

            // Daylight connections and the fixture layer are added only when the product checks
            // pass, so the group can end up holding only LoadAndTemplateInformation.
            if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
            {
                informationGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.DaylightConnection));
            }
            if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas())
            {
                informationGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.Fixture));
            }
            layerInfos.Add(informationGroupLayerInfo);

            LayerInfo coverageGroupLayerInfo = new LayerInfo(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LABEL_COVERAGE),
                                                                                    LayerType.CoverageRange);
            // RFCoverageRange, AppliedScenesCoverageRange and OccupancyCoverage get no visibility
            // flag here, while the link and range areas each start from their own
            // LayerVisibilityManager flag.
            coverageGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.RFCoverageRange));
            var kLTArea = GetLayerInfo(controllerType, LayerType.OblaniaLinkArea);
            coverageGroupLayerInfo.Add(kLTArea);
            // The flag can be set after Add because the group holds a reference to the same
            // object, not a copy.
            kLTArea.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsOblaniaLinkExistInProject;
            var oblaniaDownLinkRelayRoute = GetLayerInfo(controllerType, LayerType.OblaniaDownLinkRelayRoute);
            coverageGroupLayerInfo.Add(oblaniaDownLinkRelayRoute);
            oblaniaDownLinkRelayRoute.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsOblaniaNodeExistInProject;

            var limelightLinkArea = GetLayerInfo(controllerType, LayerType.LimelightLinkArea);
            coverageGroupLayerInfo.Add(limelightLinkArea);
            limelightLinkArea.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsLimelightLinkExistInProject;

            var limelightAreaInfo = GetLayerInfo(controllerType, LayerType.LimelightDeviceCoverage);
            coverageGroupLayerInfo.Add(limelightAreaInfo);
            limelightAreaInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsLimelightDevicesPresent;

            var cCXLinkAreaInfo = GetLayerInfo(controllerType, LayerType.ClearConnectTypeXLinkArea);
            coverageGroupLayerInfo.Add(cCXLinkAreaInfo);
            cCXLinkAreaInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.IsClearConnectTypeXLinkExistInProject;

            var cCXAreaInfo = GetLayerInfo(controllerType, LayerType.ClearConnectTypeXArea);
            coverageGroupLayerInfo.Add(cCXAreaInfo);
            cCXAreaInfo.IsLayerInfoVisible = Singleton<LayerVisibilityManager>.Instance.DoesCCXDeviceExistInProject;

            coverageGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.AppliedScenesCoverageRange));
            coverageGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.OccupancyCoverage));


            if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
            {
                coverageGroupLayerInfo.Add(GetLayerInfo(controllerType, LayerType.EnhancedOccupancyCoverage));
            }

            layerInfos.Add(coverageGroupLayerInfo);

            //Shade
            if (Project.Fetch().IsShadeDrawingModeSupported && ProductInfoHelper.AreShadeModelsAvailable())
            {
                LayerInfo shadeDimensionsGroupLayerInfo = GetLayerInfo(controllerType, LayerType.EDUCallout);
                layerInfos.Add(shadeDimensionsGroupLayerInfo);
            }

            //End Shade
            
            return layerInfos;
        }

        /// <summary>
        /// Used to remove a given layerinfo from the manaer's interanl maps.
        /// This is part of the itempendencymanager dispose cycle.
        /// </summary>
        /// <param name="layerInfo"></param>
        ///  
        internal void Remove(LayerInfo layerInfo)
        {
            // Removes the layer from every controller list and group list that holds it. Only list
            // contents change, not the dictionaries, so iterating the dictionaries while removing
            // is allowed. List.Remove drops only the first occurrence, and the layer is not
            // disposed here. Children inside group header entries are not searched.
            foreach (var keyValue in layerControllerInfosMap)
            {
                if (keyValue.Value.Contains(layerInfo))
                {
                    keyValue.Value.Remove(layerInfo);
                }
            }
            foreach (var keyValue in layerGroupInfoMap)
            {
                if (keyValue.Value.Contains(layerInfo))
                {
                    keyValue.Value.Remove(layerInfo);
                }
            }
        }

        /// <summary>
        /// Base cleanup runs first. Then every cached layer in both maps is disposed and the maps
        /// are cleared, so a later request rebuilds from scratch. The subscription is removed
        /// before Singleton&lt;LayerVisibilityManager&gt;.Cleanup, which releases this instance's
        /// hold on that manager before it is torn down.
        /// </summary>
        protected override void OnCleanUp()
        {
            base.OnCleanUp();
            //release all layerinfos in both the maps
            foreach (LayerInfo layerInfo in layerControllerInfosMap.Values.SelectMany(item => item))
            {
                layerInfo.Dispose();
            }
            layerControllerInfosMap.Clear();
            foreach (LayerInfo layerInfo in layerGroupInfoMap.Values.SelectMany(item => item))
            {
                layerInfo.Dispose();
            }
            layerGroupInfoMap.Clear();
            Singleton<LayerVisibilityManager>.Instance.PropertyChanged -= LayerVisibilityManager_PropertyChanged;
            Singleton<LayerVisibilityManager>.Cleanup();
        }
    }
}
