/*
 * Parameters panel for the area-templates report. Each setting lives in the PreferenceManager and
 * not in a field, so every get reads the stored preference. Setters write only when the value
 * differs, raise PropertyChanged, and then publish a report-parameters change for
 * GraphicalAreaTemplates. The floor-plan fade value is read once at initialization and written
 * back whenever the base reports a change.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using UIConstants = Belridor.Gulliver.UIFramework.WpfCore.Constants;
using ViewComposer = Belridor.Gulliver.UIFramework.WpfCore.ViewComposer;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class GraphicalAreaTemplatesParametersViewModel : GraphicalParametersViewModel
    {
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }
        /// <summary>
        /// The unboxing cast requires the stored preference to be a bool.
        /// </summary>
        public bool IsAreaLablesVisible
        {
            get
            {
                return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsAreaLableVisibleInAreaTemplatesReport, PreferenceTypes.None);
            }
            set
            {
                // Comparing against the stored value means an unchanged assignment writes nothing,
                // raises no notification and publishes nothing.
                if (IsAreaLablesVisible != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsAreaLableVisibleInAreaTemplatesReport, PreferenceTypes.None, value);
                    OnPropertyChanged("IsAreaLablesVisible");
                    // Published after the preference is stored, so listeners that re-read the
                    // preference see the new value.
                    PublishReportParamsChanged(ReportType.GraphicalAreaTemplates);
                }
            }
        }

        /// <summary>
        /// Shares the PreferenceManager read-compare-write-notify-publish pattern with
        /// IsAreaLablesVisible, but uses a preference key without the area-templates prefix.
        /// </summary>
        public bool IsGrayscaleEnabled
        {
            get
            {
                return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsGrayscaleEnabledInAreaTemplatesReport, PreferenceTypes.None);
            }
            set
            {
                if (IsGrayscaleEnabled != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsGrayscaleEnabledInAreaTemplatesReport, PreferenceTypes.None, value);
                    OnPropertyChanged("IsGrayscaleEnabled");
                    PublishReportParamsChanged(ReportType.GraphicalAreaTemplates);
                }
            }
        }

        protected override void OnInitialize()
        {
            ParametersReportType = ReportType.GraphicalAreaTemplates;

            selectedFloorPlanFadedValue = Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.GraphicalAreaTemplatesReportFadedValue, PreferenceTypes.None));
        }
        /// <summary>
        /// Writes to FloorPlanViewFadeValue, the same key that OnInitialize reads.
        /// </summary>
        protected override void OnSelectedFloorPlanFadedValueChanged(double value)
        {
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.GraphicalAreaTemplatesReportFadedValue, PreferenceTypes.None, value);
        }

    }
}
