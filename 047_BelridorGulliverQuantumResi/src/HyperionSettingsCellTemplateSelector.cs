/*
 * Chooses the read-only template for each row of the settings grid by the row's setting kind. The
 * start and end times each get their own template, and every other listed setting shows as text.
 * Items that are not HyperionSettingPropertyData, and kinds not listed, fall back to the base
 * selector, which returns null.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Class which provides cell templates for HyperionSettingsGrid based on data.
    /// </summary>
    public class HyperionSettingsCellTemplateSelector:DataTemplateSelector
    {
        /// <summary>
        /// Gets and sets the data template for TextType for HyperionSettings Grid.
        /// </summary>
        public DataTemplate TextTypeTemplate { get; set; }

        /// <summary>
        /// Gets and sets the data template for Timeclock for HyperionSettings Grid.
        /// </summary>
        public DataTemplate TimeclockTemplate { get; set; }

        /// <summary>
        /// Gets and sets the data template for StartHyperionTime for HyperionSettings Grid.
        /// </summary>
        public DataTemplate StartHyperionTimeTemplate { get; set; }

        /// <summary>
        /// Gets and sets the data template for EndHyperionTime for HyperionSettings Grid.
        /// </summary>
        public DataTemplate EndHyperionTimeTemplate { get; set; }
        /// <summary>
        /// The templates are assigned as properties, typically from XAML; any template left unset
        /// makes this method return null for its settings.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var itemPropertyData = item as HyperionSettingPropertyData;
            if (itemPropertyData != null)
            {
                // Settings edited in a combo box, such as HyperionBehavior, still display through
                // the text template here; the editing selector decides how they are edited.
                switch (itemPropertyData.HyperionSettingsProperty)
                {
                    case HyperionSettingProperty.StartHyperionTime:
                        return StartHyperionTimeTemplate;
                    case HyperionSettingProperty.EndHyperionTime:
                        return EndHyperionTimeTemplate;
                    case HyperionSettingProperty.OverrideTime:
                    case HyperionSettingProperty.ShadeOverrideTime:
                    case HyperionSettingProperty.HyperionLowerLimit:
                    case HyperionSettingProperty.HyperionBehavior:
                    case HyperionSettingProperty.HyperionUpperLimit:
                    case HyperionSettingProperty.EndHyperionBehaviour:
                    case HyperionSettingProperty.CivilTwilight:
                        return TextTypeTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
