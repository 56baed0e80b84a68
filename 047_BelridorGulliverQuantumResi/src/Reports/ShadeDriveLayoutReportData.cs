/*
 * Holds the shade drive layout report's page and layer data as a singleton and sets layer
 * visibility from user preferences. UpdateLayerStateFromPreferences sets every fixed layer type
 * first: it hides types the report does not support and asks
 * GetShadeDriveLayoutReportLayerStateFor for the rest. It then hides all annotation template
 * layers and sets the background opacity. A change of page type is also passed on to the loop
 * layout and graphical area templates data when those reports are open.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutReportData : GraphicalReportLayoutData<ShadeDriveLayoutReportData>
    {
        #region Constructors
        /// <summary>
        /// Private; the code reaches the instance through
        /// Singleton&lt;ShadeDriveLayoutReportData&gt;.
        /// </summary>
        private ShadeDriveLayoutReportData()
        { }
        #endregion

        #region Overrides                
        protected override IGraphicalReportCommonData GraphicalReportCommonData
        {
            get
            {
                return Singleton<ShadeDriveLayoutCommonDataForView>.Instance;
            }
        }
        protected override void OnSelectedFloorPlanReportPageTypeChanged()
        {
            base.OnSelectedFloorPlanReportPageTypeChanged();
            // The page type is copied only to reports that are both visible and loaded; hidden or
            // unloaded reports keep their own value.
            if (ReportOption.GetAllOptions().Any(report => report.ReportType == ReportType.LoopLayout && report.IsReportVisible && report.IsReportLoaded))
            {
                Singleton<LoopLayoutReportDataForView>.Instance.SelectedFloorPlanReportPageType = this.SelectedFloorPlanReportPageType;
            }
            if (ReportOption.GetAllOptions().Any(report => report.ReportType == ReportType.GraphicalAreaTemplates && report.IsReportVisible && report.IsReportLoaded))
            {
                Singleton<GraphicalAreaTemplatesReportData>.Instance.SelectedFloorPlanReportPageType = this.SelectedFloorPlanReportPageType;
            }

        }
        public override void UpdateLayerStateFromPreferences(LayerControlerType layerControlerType)
        {
            LayerInfo layerInfo = null;
            foreach (LayerType layerType in Enum.GetValues(typeof(LayerType)))
            {
                layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, layerType);
                // Layer types with no info for this controller are skipped.
                if (layerInfo != null)
                {
                    bool supported = layerType.IsLayerSupportedOnShadeDriveLayoutReport();
                    // Unsupported layers are hidden whatever the preferences say.
                    if (!supported)
                    {
                        layerInfo.LayerState = LayerState.Off;
                    }
                    else
                    {
                        layerInfo.LayerState = GetShadeDriveLayoutReportLayerStateFor(layerType);
                    }
                }
            }

            // Annotation template layers are handled on their own because they are looked up per
            // template, not per layer type.
            SetLayerStateForDynamicLayers(layerControlerType);

            // The cast throws if the background entry is not a BackgroundLayerInfo.
            BackgroundLayerInfo backgroundLayerInfo = (BackgroundLayerInfo)Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.Background);
            // The preference is a percentage taken as fade. A value of 30 becomes 0.3 and gives
            // opacity 0.7; 0 leaves the plan fully opaque and 100 makes it invisible. A null
            // preference converts to 0.
            double preferenceValue = Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeDriveLayoutReportFloorplanOpacity, PreferenceTypes.Web)) / 100d;
            backgroundLayerInfo.LayerOpacity = 1d - preferenceValue;

        }

        private LayerState GetShadeDriveLayoutReportLayerStateFor(LayerType layerType)
        {
            // Layer types not listed below stay visible.
            LayerState layerState = LayerState.On;
            switch (layerType)
            {
                case LayerType.Tags:
                case LayerType.AdditionalOPS:

                    // Each preference is unboxed as bool, so a stored value of another type
                    // throws.
                    if (!(bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeDriveLayoutReportTagsVisibility, PreferenceTypes.Web))
                    {
                        layerState = LayerState.Off;
                    }
                    break;

                case LayerType.HVAC:
                case LayerType.HVACHex:
                case LayerType.HVACRectangular:
                case LayerType.HVACRotated:

                    if (!(bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeDriveLayoutReportHVACUnitsVisibility, PreferenceTypes.Web))
                    {
                        layerState = LayerState.Off;
                    }
                    break;

                case LayerType.ControlPointAnnotation:
                case LayerType.KeypadAnnotation:
                case LayerType.ShadeAnnotation:
                case LayerType.LightingGroupAnnotation:
                case LayerType.RawAnnotation:
                case LayerType.HVACAnnotation:

                    if (!(bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeDriveLayoutReportAnnotationsVisibility, PreferenceTypes.Web))
                    {
                        layerState = LayerState.Off;
                    }
                    break;
            }
            return layerState;
        }

        private void SetLayerStateForDynamicLayers(LayerControlerType layerControlerType)
        {
            // A template of none of the three kinds reuses the layer type from the previous
            // template, or NoteObjects if it comes first.
            LayerType layerType = LayerType.NoteObjects;
            foreach (AnnotationTemplate annotationTemplate in Project.Fetch().ObservableAnnotationTemplates)
            {
                if (annotationTemplate is NoteAnnotationTemplate)
                {
                    layerType = LayerType.NoteObjects;
                }
                else if (annotationTemplate is LineAnnotationTemplate)
                {
                    layerType = LayerType.Measurement;
                }
                else if (annotationTemplate is PerimeterAnnotationTemplate)
                {
                    layerType = LayerType.PerimeterAnnotation;
                }
                LayerInfo dynamicLayerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, layerType, annotationTemplate);
                // Every template layer is hidden; no preference controls these.
                dynamicLayerInfo.LayerState = LayerState.Off;
            }
        }

        public override void ClearData()
        {
            // Clears by cleaning up this type's singleton rather than resetting fields.
            Singleton<ShadeDriveLayoutReportData>.Cleanup();
        }
        #endregion
    }
}
