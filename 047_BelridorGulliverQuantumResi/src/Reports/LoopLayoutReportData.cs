/*
 * Turns the user's saved loop layout report options into show or hide states for floor plan
 * layers. The generic base reads one flag set from user preferences and walks every layer. Most
 * layers go through a helper that shows a layer only when all bits of its option are set; a few
 * follow combined or fixed rules, annotations follow their own templates, and background opacity
 * comes from a separate preference. View and export subclasses bind to their own common data, and
 * the export instance copies the view's selected page type whenever the view changes it.
 */
using System;
using System.ComponentModel;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure.Configuration;
using LoopLayoutReportBooleanOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.LoopLayoutReportBooleanOptions;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    #region LoopLayoutReportData

    /// <summary>
    /// The type parameter is the derived class itself, so the base
    /// GraphicalReportLayoutData&lt;T&gt; is closed over the concrete view or export type while
    /// both share the layer logic below.
    /// </summary>
    public abstract class LoopLayoutReportData<T> : GraphicalReportLayoutData<T>
        where T : LoopLayoutReportData<T>
    {
        //Preference group to store user preferences
        private const string preferenceGroup = "LoopLayoutReport";

        //Preference key for boolean options
        private const string booleanOptionsPreference = "BooleanOptions";

        /// <summary>
        /// Protected so that only the view and export subclasses can build this base.
        /// </summary>
        protected LoopLayoutReportData()
        {
            
        }

        /// <summary>
        /// Updates the layer state as per current preferences.
        /// </summary>
        /// <param name="layerControlerType">LayerTypeController</param>
        public override void UpdateLayerStateFromPreferences(Belridor.Gulliver.FloorPlan.Drawing.Layers.LayerControlerType layerControlerType)
        {
            
            // All options come from one user preference stored as a bit set under the group and
            // key constants above; every option below is tested against this single value, so a
            // changed preference takes effect on the next call.
            LoopLayoutReportBooleanOptions settings = (LoopLayoutReportBooleanOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(LoopLayoutReportData<T>.preferenceGroup, LoopLayoutReportData<T>.booleanOptionsPreference,
                                                                                               InfoObjects.ReferenceInfo.PreferenceTypes.UserPreference);
            // One floor plan graphics option controls both the plain and the grouped base building
            // layers.
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeFloorPlanGraphics, layerControlerType, LayerType.BaseBuildingGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeFloorPlanGraphics, layerControlerType, LayerType.GroupedBaseBuildingGraphics);

            // Loop names drive the loop and grouped loop layers here, shade group content below,
            // and the shade ID rule further down.
            bool showLoopNames = (settings & LoopLayoutReportBooleanOptions.IncludeLoopNames) == LoopLayoutReportBooleanOptions.IncludeLoopNames;
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.Loop, null).LayerState = showLoopNames ? LayerState.On : LayerState.Off;
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.GroupedLoop, null).LayerState = showLoopNames ? LayerState.On : LayerState.Off;
            // Blind group content uses a skip flag, so its sense is inverted: the layer shows
            // unless the flag is set.
            bool skipBlindGroup = (settings & LoopLayoutReportBooleanOptions.SkipLoopLayoutReportBlindGroupContentFromExport) == LoopLayoutReportBooleanOptions.SkipLoopLayoutReportBlindGroupContentFromExport;
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.BlindGroupContent, null).LayerState = skipBlindGroup ? LayerState.Off : LayerState.On;
            // Shade group content follows the loop name option, not a shade option of its own.
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.ShadeGroupContent, null).LayerState = showLoopNames ? LayerState.On : LayerState.Off;

            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeConnectors, layerControlerType, LayerType.Connectors);
            // The generic annotations layer is always hidden here; each annotation's own layer is
            // set later from its template.
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.Annotations, null).LayerState = LayerState.Off;

            // From here on, each load option maps to exactly one layer through SetLayerState.
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeUniqueLoads, layerControlerType, LayerType.UniqueMultiloads);

            //Bug no: - 86153
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeDalixLoads, layerControlerType, LayerType.DalixLongLoad);
			
			//Bug no: - 86153
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeDMXLoads, layerControlerType, LayerType.DMXLoad);

            

            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeSwitchedLoads, layerControlerType, LayerType.SwitchedMultiloads);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeUnknownLoads, layerControlerType, LayerType.UnknownLoads);
            
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeUnknownLoadEndArrows, layerControlerType, LayerType.UnknownLoadEndArrows);

            // Each loop graphics option maps one-to-one to a device graphics layer; the two
            // multiload options go to different layers, MultiloadsGraphics and
            // MultiLoadGraphicsAlerts.
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopDimmedLoadGraphics, layerControlerType, LayerType.DimmedLoadsGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopSwitchedLoadGraphics, layerControlerType, LayerType.SwitchedLoadsGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopHubGraphics, layerControlerType, LayerType.HubGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopApplicationControllerGraphics, layerControlerType, LayerType.ApplicationControllerGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopRoomControllerGraphics, layerControlerType, LayerType.RoomControllerGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopKeypadGraphics, layerControlerType, LayerType.KeypadGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopShadeGraphics, layerControlerType, LayerType.ShadesGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopShadeMultipurposeLoadGraphics, layerControlerType, LayerType.MultipurposeSwitchesGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopOccupancyGraphics, layerControlerType, LayerType.OccupancySensorGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopPhotoSensorGraphics, layerControlerType, LayerType.PhotoSensorGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopBackBoxGraphics, layerControlerType, LayerType.BackBoxGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopsMultiLoadsGraphics, layerControlerType, LayerType.MultiloadsGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopMultiLoadGraphics, layerControlerType, LayerType.MultiLoadGraphicsAlerts);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopDalixLoadGraphics, layerControlerType, LayerType.DalixloadGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopDMXLoadGraphics, layerControlerType, LayerType.DMXloadGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopRepeaterGraphics, layerControlerType, LayerType.RepeaterGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopInterfaceGraphics, layerControlerType, LayerType.InterfaceGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopPowerSupplyGraphics, layerControlerType, LayerType.PowerSupplyGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopWirelessDeviceGraphics, layerControlerType, LayerType.WirelessDeviceGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopPanelGraphics, layerControlerType, LayerType.PanelGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopReceptacleGraphics, layerControlerType, LayerType.ReceptacleGraphics);
            SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLoopFanGraphics, layerControlerType, LayerType.FanGraphics);
            // The link devices layer is set only for product types that support QAdmin; otherwise
            // this method leaves its state as it was.
            if (GulliverConfiguration.Instance.ProductType.IsQAdminSupported())
            {
                SetLayerState(settings, LoopLayoutReportBooleanOptions.IncludeLinkDevicesGraphicsAndModelNumbers, layerControlerType, LayerType.LinkDevicesGraphics);
            }

            // LTE modem warnings follow the project's own setting rather than the report options.
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.LTEModemWarnings, null).LayerState = Project.Fetch().EnableWarningForLTEModem ? LayerState.On : LayerState.Off;
            // Shade ID and callout layers need a combined rule, so they are set apart from the
            // one-flag helper.
            SetLayerStateForShades(settings, layerControlerType);

            // Annotation layers are set after the fixed layers, one per template in the current
            // project.
            SetLayerStateForDynamicLayers(layerControlerType);

          
            // The cast expects the layer manager to return a BackgroundLayerInfo for the
            // background layer; any other type throws InvalidCastException.
            var backgroundLayerInfo = (BackgroundLayerInfo)Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.Background, null);
            // The preference is read as a percentage and scaled to 0–1, and the layer opacity is
            // its complement: a value of 30 gives 0.3 and an opacity of 0.7, a value of 100 makes
            // the background fully transparent, and a null value converts to 0 and leaves it
            // opaque.
            double backgroundOpacity = Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(Infrastructure.Utilities.PreferenceInfoType.DefaultBackgroundColor,
                                                                                                 InfoObjects.ReferenceInfo.PreferenceTypes.UserPreference)) / 100;

            backgroundLayerInfo.LayerOpacity = (1 - backgroundOpacity);
        }
        //Bug no:- 87260
        /// <summary>
        /// To set Layer State When Shade IDs are unchecked .
        /// </summary>
        /// <param name="currentBooleanOptions"> boolean Option value as per user Preference</param>
        /// <param name="layerControlerType"></param>
        private void SetLayerStateForShades(LoopLayoutReportBooleanOptions currentBooleanOptions, LayerControlerType layerControlerType)
        {
            // Shade ID content is hidden only when the skip flag is set and loop names are off;
            // with the skip flag set and loop names on, it still shows.
            bool showLoopNames = (currentBooleanOptions & LoopLayoutReportBooleanOptions.IncludeLoopNames) == LoopLayoutReportBooleanOptions.IncludeLoopNames;
            bool skipLoopIds =   (currentBooleanOptions & LoopLayoutReportBooleanOptions.SkipLoopLayoutReportShadeIdGroupContentFromExport) == LoopLayoutReportBooleanOptions.SkipLoopLayoutReportShadeIdGroupContentFromExport;
            bool hideShadeIdGrpContent = skipLoopIds && !showLoopNames;
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.ShadeIdsGroupContent, null).LayerState = hideShadeIdGrpContent ? LayerState.Off : LayerState.On;
            // Switch shade ID content always takes the same state as shade ID content.
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.SwitchShadeIdsGroupContent, null).LayerState = hideShadeIdGrpContent ? LayerState.Off : LayerState.On;
        
            // The fabric-and-heading option matters only for the callout layer below.
            bool additionalShadingInfo = (currentBooleanOptions & LoopLayoutReportBooleanOptions.Shadeincludefabricandheading) == LoopLayoutReportBooleanOptions.Shadeincludefabricandheading;


            // The coupler/drive and EDU callout layer hides only when shade ID content is hidden
            // and the fabric-and-heading option is also set; in every other case it shows.
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.ShadeCouplerDriveAndEDUCallout, null).LayerState =  hideShadeIdGrpContent ? (additionalShadingInfo ? LayerState.Off : LayerState.On) : LayerState.On;
        }

        /// <summary>
        /// To set layer level For Dynamic Layers
        /// </summary>
        /// <param name="layerControlerType"></param>
        private void SetLayerStateForDynamicLayers(LayerControlerType layerControlerType)
        {
            // Each annotation template gets its own layer info, looked up by layer type and by the
            // template object itself, and it takes the template's report display state rather than
            // a report option.
            LayerType layerType = LayerType.Text;
            foreach (var annotation in Project.Fetch().ObservableAnnotationTemplates)
            {
                // Notes map to the text layer, and line, perimeter and cloud templates map to
                // their drawing alert layers.
                if (annotation is NoteAnnotationTemplate)
                    layerType = LayerType.Text;
                else if (annotation is LineAnnotationTemplate)
                    layerType = LayerType.LineAnnotationDrawingAlerts;
                else if (annotation is PerimeterAnnotationTemplate)
                    layerType = LayerType.PerimeterAnnotationDrawingAlerts;
                else if (annotation is CloudAnnotationTemplate)
                    layerType = LayerType.CloudAnnotationDrawingAlerts;

                Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, layerType, annotation).LayerState = annotation.ReportDisplayState;
            }
        }

        /// <summary>
        /// Method To Find whether user preference is set to Layer Enabled
        /// </summary>
        /// <param name="currentBooleanOptions">Preference Options as Bitwise set options</param>
        /// <param name="layerOption">Layer Option to test against preference options</param>
        /// <param name="layerControlerType"></param>
        /// <param name="layerType">Layer to act on</param>
        private void SetLayerState(LoopLayoutReportBooleanOptions currentBooleanOptions,
                                   LoopLayoutReportBooleanOptions layerOption,
                                   LayerControlerType layerControlerType, LayerType layerType)
        {
            // All bits of the option must be present, because the test is (settings & option) ==
            // option; an option that combines several bits shows its layer only when every one of
            // them is set.
            var isLayerEnabled = (currentBooleanOptions & layerOption) == layerOption;
            // Layer info is looked up with a null object, so it is the fixed layer for this
            // controller type, not a per-annotation one.
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, layerType, null).LayerState = isLayerEnabled ? LayerState.On : LayerState.Off;
        }
    }
    #endregion //LoopLayoutResiReportData

    #region LoopLayoutResiReportDataForExport

    /// <summary>
    /// Export-side layout data that follows the view's page type choice.
    /// </summary>
    public class LoopLayoutReportDataForExport : LoopLayoutReportData<LoopLayoutReportDataForExport>
    {
        private LoopLayoutReportDataForExport()
        {
            // Reaching the view singleton here ties the two instances together; the handler stays
            // attached until OnCleanUp removes it, so the two calls must stay paired.
            Singleton<LoopLayoutReportDataForView>.Instance.PropertyChanged += LoopLayoutReportDataForView_PropertyChanged;
        }

        /// <summary>
        /// Returns the export common data, typed as the general IGraphicalReportCommonData rather
        /// than the view-specific interface.
        /// </summary>
        protected override IGraphicalReportCommonData GraphicalReportCommonData
        {
            get { return Singleton<LoopLayoutReportCommonDataForExport>.Instance; }
        }

        public override void ClearData()
        {
            Singleton<LoopLayoutReportDataForExport>.Cleanup();
        }

        protected override void OnCleanUp()
        {
            // Detaches the handler added in the constructor before the base cleanup runs.
            Singleton<LoopLayoutReportDataForView>.Instance.PropertyChanged -= LoopLayoutReportDataForView_PropertyChanged;
            base.OnCleanUp();
        }

        void LoopLayoutReportDataForView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the page type property is mirrored, so the export uses the page
            // type chosen in the view; other view property changes are ignored.
            if (e.PropertyName == "SelectedFloorPlanReportPageType")
            {
                this.SelectedFloorPlanReportPageType = Singleton<LoopLayoutReportDataForView>.Instance.SelectedFloorPlanReportPageType;
            }
        }
    }
    #endregion
}
