/*
 * Chooses the template used while a settings grid cell is being edited, by the row's setting kind.
 * The numeric settings, meaning the two override times and the upper and lower limits, edit in a
 * text box. The enumerated settings edit in a combo box, and the start and end times have their
 * own editors. It pairs with HyperionSettingsCellTemplateSelector, which picks the read-only
 * template for the same rows.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// A cell template selector for Hyperion Settings grid which shows respective valid widgets based on a setting type.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.DataTemplateSelector" />
    public class HyperionSettingsCellEditingTemplateSelector: DataTemplateSelector
    {

        /// <summary>
        /// Gets or sets the text box template.
        /// </summary>
        /// <value>
        /// The text box template.
        /// </value>
        public DataTemplate TextBoxTemplate { get; set; }
        /// <summary>
        /// Gets or sets the combo box template.
        /// </summary>
        /// <value>
        /// The combo box template.
        /// </value>
        public DataTemplate ComboBoxTemplate { get; set; }
        /// <summary>
        /// Gets or sets the start hyperion time template.
        /// </summary>
        /// <value>
        /// The start hyperion time template.
        /// </value>
        public DataTemplate StartHyperionTimeTemplate { get; set; }
        /// <summary>
        /// Gets or sets the end hyperion time template.
        /// </summary>
        /// <value>
        /// The end hyperion time template.
        /// </value>
        public DataTemplate EndHyperionTimeTemplate { get; set; }

        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate" /> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate" /> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The as cast yields null for any other item type, and the switch is then skipped.
            var itemPropertyData = item as HyperionSettingPropertyData; // can be null if not overridden.
            if (itemPropertyData != null)
            {
                // Example: a HyperionLowerLimit row gets TextBoxTemplate, while a CivilTwilight
                // row gets ComboBoxTemplate, even though both display through the same text
                // template.
                switch (itemPropertyData.HyperionSettingsProperty)
                {
                    case HyperionSettingProperty.OverrideTime:
                    case HyperionSettingProperty.ShadeOverrideTime:
                    case HyperionSettingProperty.HyperionUpperLimit:
                    case HyperionSettingProperty.HyperionLowerLimit:
                        return TextBoxTemplate;
                    case HyperionSettingProperty.EndHyperionBehaviour:
                    case HyperionSettingProperty.CivilTwilight:
                    case HyperionSettingProperty.HyperionBehavior: 
                        return ComboBoxTemplate;
                    case HyperionSettingProperty.StartHyperionTime:
                        return StartHyperionTimeTemplate;
                    case HyperionSettingProperty.EndHyperionTime:
                        return EndHyperionTimeTemplate;
                }
            }

            // Reached for items that are not HyperionSettingPropertyData and for kinds not listed
            // above; the base DataTemplateSelector returns null, so no template is chosen here.
            return base.SelectTemplate(item, container);
        }
    }
}
