/*
 * Builds one comma-separated display string for a multi-binding, either from report option flags
 * or from annotation templates. values[0] holds the selected flags and values[1] holds either the
 * candidate flags list or a ListCollectionView of templates, and the flags list is checked first.
 * Each matching entry's text is appended through AddText, and an empty result becomes the string
 * for key NONE. ConvertBack returns null, so the binding only works one way.
 */
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class SelectedLayerStateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            string selectedLayerStateString = "";

            ReadOnlyCollection<LoopLayoutReportBooleanOptions> layerStates = values[1] as ReadOnlyCollection<LoopLayoutReportBooleanOptions>;
            ListCollectionView templates = values[1] as ListCollectionView;
            // This is an unboxing cast, so values[0] must be a boxed
            // LoopLayoutReportBooleanOptions; a null or unset value throws.
            LoopLayoutReportBooleanOptions selectedLayerStates = (LoopLayoutReportBooleanOptions)values[0];
            if (layerStates != null)
            {
                foreach (LoopLayoutReportBooleanOptions layerState in layerStates)
                {
                    // An entry is included when it shares any bit with the selection, so each
                    // selected flag in the candidate list adds its own text.
                    if ((layerState & selectedLayerStates) != LoopLayoutReportBooleanOptions.None)
                    {
                        //Bug-10719:In SP, the button layout was shown as "Button design style". So setting up the value manually
                        if (GulliverConfiguration.Instance.ProductType == ProductType.SmartProject && (long)layerState == 512)
                        {
                            selectedLayerStateString = AddText(selectedLayerStateString, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TTB_BUTTON_LAYOUT, null));
                        }
                        else
                        {
                            // Every case except the special SmartProject one takes its text from
                            // the I18NInformationAttribute on the enum value through BelridorEnum.
                            selectedLayerStateString = AddText(selectedLayerStateString, BelridorEnum.GetValueString(layerState, typeof(I18NInformationAttribute), null));
                        }
                    }
                }
            }
            else if (templates != null)
            {
                // The view is enumerated without a type, so every item must be an
                // AnnotationTemplate or the cast throws InvalidCastException.
                foreach (AnnotationTemplate template in (IEnumerable)templates)
                {
                    if (template.ReportDisplayState == LayerState.On)
                    {
                        selectedLayerStateString = AddText(selectedLayerStateString, template.Name);
                    }
                }
            }

            if (string.IsNullOrEmpty(selectedLayerStateString))
            {
                selectedLayerStateString = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NONE, null);
            }

            return selectedLayerStateString;
        }
        
        /// <summary>
        /// Joins with ", " unless the text so far is empty: "" plus "A" gives "A", then "A" plus
        /// "B" gives "A, B".
        /// </summary>
        private string AddText(string text, string prefText)
        {
            if (string.IsNullOrEmpty(text))
            {
                text = prefText;
            }
            else
            {
                text = string.Format("{0}, {1}", text, prefText);
            }

            return text;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
