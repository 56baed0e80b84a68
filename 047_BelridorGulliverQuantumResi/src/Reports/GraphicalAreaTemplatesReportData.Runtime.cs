/*
 * Sets which drawing layers the area-templates report shows, and passes its floor-plan page type
 * on to the other loaded layout reports. Layer states are assigned in a fixed sequence. Static
 * layers are set first, then annotation-template layers, and last the background opacity, which
 * comes from the PDF export preferences. The object is reached through Singleton, and ClearData
 * drops that shared instance.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class GraphicalAreaTemplatesReportData : GraphicalReportLayoutData<GraphicalAreaTemplatesReportData>
    {
        /// <summary>
        /// Private, so callers go through Singleton&lt;GraphicalAreaTemplatesReportData&gt; rather
        /// than creating their own copies, which ClearData relies on.
        /// </summary>
        private GraphicalAreaTemplatesReportData()
        {
        }

        protected override IGraphicalReportCommonData GraphicalReportCommonData
        {
            get { return Singleton<GraphicalAreaTemplatesCommonDataForView>.Instance; }
        }

        /// <summary>
        /// After the base handling, copies the new page type to the loop-layout and shade-drive
        /// report data. Each copy happens only when that report is both visible and loaded, so
        /// unloaded reports keep their own selection.
        /// </summary>
        protected override void OnSelectedFloorPlanReportPageTypeChanged()
        {
            base.OnSelectedFloorPlanReportPageTypeChanged();

            if (ReportOption.GetAllOptions(false).Any(report => report.ReportType == ReportType.LoopLayout &&
                                                           report.IsReportVisible &&
                                                           report.IsReportLoaded))
            {
                Singleton<LoopLayoutReportDataForView>.Instance.SelectedFloorPlanReportPageType = SelectedFloorPlanReportPageType;
            }

            if (ReportOption.GetAllOptions(false).Any(report => report.ReportType == ReportType.ShadeDriveLayout &&
                                                            report.IsReportVisible &&
                                                            report.IsReportLoaded))
            {
                Singleton<ShadeDriveLayoutReportData>.Instance.SelectedFloorPlanReportPageType = SelectedFloorPlanReportPageType;
            }
        }

        /// <summary>
        /// Walks every LayerType value. Types with no LayerInfo for this controller are skipped.
        /// Types the area-templates report does not support are hidden, and the rest get their
        /// state from GetAreaTemplatesReportLayerStateFor.
        /// </summary>
        public override void UpdateLayerStateFromPreferences(LayerControlerType layerControlerType)
        {
            LayerInfo layerInfo = null;

            foreach (LayerType layerType in Enum.GetValues(typeof(LayerType)))
            {
                layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, layerType, null);

                if (layerInfo == null) continue;

                if (!layerType.IsLayerSupportedOnAreaTemplatesReport())
                {
                    layerInfo.LayerState = LayerState.Off;
                    continue;
                }

                layerInfo.LayerState = GetAreaTemplatesReportLayerStateFor(layerType);
            }

            //This call should be after setting states for all other layer types
            //This is so that Annotation Template's dynamic layers don't get overriden by state selected by Floor Plan Layer Options
            SetLayerStateForDynamicLayers(layerControlerType);
            
              //Override Opacity for Background layer
            BackgroundLayerInfo backgroundLayerInfo =
                (BackgroundLayerInfo) Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, LayerType.Background, null);
            // The preference is a percentage, so dividing by 100 gives a fraction. For example, a
            // stored value of 30 becomes 0.3.
            double opacity = Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(Infrastructure.Utilities.PreferenceInfoType.FP_ExportProcessorTxPdfReportBackgroundOpacity, PreferenceTypes.FloorPlanPDFExportSettings)) / 100;
            // Inverted, so the preference acts as a fade amount. With a preference of 30,
            // LayerOpacity is 0.7, and with 0 it is exactly 1, which AddRCP in the PDF provider
            // treats as a reason to skip the background.
            backgroundLayerInfo.LayerOpacity = 1 - Convert.ToDouble(opacity);
        }

        /// <summary>
        /// Defaults to Preferences for every layer. Only ZoneControlLines can come back Hidden,
        /// when its show-zone-lines preference is false; the cast expects that preference to hold a
        /// bool.
        /// </summary>
        private LayerState GetAreaTemplatesReportLayerStateFor(LayerType layerType)
        {
            LayerState state = LayerState.Preferences;

            if (layerType == LayerType.ZoneControlLines)
            {
                PreferenceManager preferenceManager = Singleton<PreferenceManager>.Instance;
                PreferenceInfoType preferenceInfoType = PreferenceInfoType.REPORTS_RESIEDITION_SHOWZONELINES;
                object preferenceValue = preferenceManager.GetPreferenceValue(preferenceInfoType, PreferenceTypes.FloorPlanPDFExportSettings);

                if (!((bool)preferenceValue))
                {
                    state = LayerState.Off;
                }
            }

            return state;
        }

        private void SetLayerStateForDynamicLayers(LayerControlerType layerControlerType)
        {
            // Not reset inside the loop, so a template of none of the four listed kinds reuses the
            // previous template's layer type, or Text for the first one.
            LayerType layerType = LayerType.Text;

            foreach (AnnotationTemplate annotationTemplate in Project.Fetch().ObservableAnnotationTemplates)
            {
                if (annotationTemplate is NoteAnnotationTemplate)
                {
                    layerType = LayerType.Text;
                }
                else if (annotationTemplate is LineAnnotationTemplate)
                {
                    layerType = LayerType.Lines;
                }
                else if (annotationTemplate is PerimeterAnnotationTemplate)
                {
                    layerType = LayerType.Perimeter;
                }
                else if (annotationTemplate is CloudAnnotationTemplate)
                {
                    layerType = LayerType.Cloud;
                }

                // The template's ReportDisplayState is read before the layer is hidden and written
                // back afterwards. This leaves it with the value it had on entry.
                var state = annotationTemplate.ReportDisplayState;
                LayerInfo layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerControlerType, layerType, annotationTemplate);
                // Every annotation template's own layer ends up Hidden here, whatever its display
                // state.
                layerInfo.LayerState = LayerState.Off;

                annotationTemplate.ReportDisplayState = state;
            }
        }

        public override void ClearData()
        {
            // Removes the shared instance, so the next Singleton access builds a fresh one.
            Singleton<GraphicalAreaTemplatesReportData>.Cleanup();
        }
    }
}
