/*
 * Chooses the editor template for each area template kind. Items are AreaTemplateType enum values,
 * not setting objects, and each maps to one of the DataTemplate properties, which are assigned
 * from outside. ManualControl and QSAC share a single editor. An item that is not an
 * AreaTemplateType, or a kind with no case, gets null, and WPF then shows the item with its
 * default presentation.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows;
    using System.Windows.Controls;
    using Belridor.Gulliver.DomainObjects;

    /// <summary>
    /// AreaTemplateSetting template selector class
    /// </summary>
    public class AreaTemplateSettingTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        ///     Gets or sets the time clock template.
        /// </summary>
        /// <value>The time clock template.</value>
        public DataTemplate TimeClockTemplateSettingTemplate { get; set; }

        /// <summary>
        ///     Gets or sets the occupancy template.
        /// </summary>
        /// <value>The occupancy template.</value>
        public DataTemplate OccupancyTemplateSettingTemplate { get; set; }

        /// <summary>
        ///     Gets or sets the after hours template.
        /// </summary>
        /// <value>The after hours template.</value>
        public DataTemplate AfterHoursTemplateSettingTemplate { get; set; }

        /// <summary>
        ///     Gets or sets the daylighting template.
        /// </summary>
        /// <value>The daylighting template.</value>
        public DataTemplate DaylightingTemplateSettingTemplate { get; set; }

        /// <summary>
        ///     Gets or sets the Hyperion template.
        /// </summary>
        /// <value>The Hyperion template.</value>
        public DataTemplate HyperionTemplateSettingTemplate { get; set; }

        /// <summary>
        ///     Gets or sets the NLO template.
        /// </summary>
        /// <value>The NLO template.</value>
        public DataTemplate NLOTemplateSettingTemplate { get; set; }

        /// <summary>
        ///     Gets or sets the manual control template.
        /// </summary>
        /// <value>The manual control template.</value>
        public DataTemplate ManualControlTemplateSettingTemplate { get; set; }

        /// <summary>
        ///     Gets or sets the secured access template.
        /// </summary>
        /// <value>The secured access template.</value>
        public DataTemplate SecuredAccessOptionTemplateSettingTemplate { get; set; }

        /// <summary>
        ///     Gets or sets information about the guest presence detection
        /// </summary>
        /// <value> template setting</value>
        public DataTemplate GuestPresenceDetectionTemplateSettingTemplate { get; set; }

        /// <summary>
        /// Gets or sets the color temperature template.
        /// </summary>
        public DataTemplate ColorTemperatureSettingTemplate { get; set; }

        /// <summary>
        /// Selects a template based on the passed item
        /// </summary>
        /// <param name="item"> object item</param>
        /// <param name="container"> dependency object</param>
        /// <returns>data template</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // This is a type test on the boxed enum. A model view or other object passed as the
            // item skips the switch and gets null.
            if (item is AreaTemplateType)
            {
                // Each case returns its property as it stands. A template property that was never
                // assigned also yields null, just like a kind that has no case.
                switch ((AreaTemplateType)item)
                {
                    // Time clock settings use their own editor.
                    case AreaTemplateType.TimeClock:
                        return TimeClockTemplateSettingTemplate;
                    case AreaTemplateType.Occupancy:
                        return OccupancyTemplateSettingTemplate;
                    case AreaTemplateType.AfterHours:
                        return AfterHoursTemplateSettingTemplate;
                    case AreaTemplateType.DaylightHarvesting:
                        return DaylightingTemplateSettingTemplate;
                    // The Hyperion and CCO fixture kind and the Hyperion NLO kind are separate
                    // cases with separate editors.
                    case AreaTemplateType.HyperionAndCcoFixtureControl:
                        return HyperionTemplateSettingTemplate;
                    case AreaTemplateType.HyperionNLOControl:
                        return NLOTemplateSettingTemplate;
                    // ManualControl and QSAC fall through to the same editor. This matches the
                    // view model, where both add a manual control setting and differ only in the
                    // control function type.
                    case AreaTemplateType.ManualControl:
                    case AreaTemplateType.QSAC:
                        return ManualControlTemplateSettingTemplate;
                    // Secured access uses its own editor. Its add and delete rules differ in the
                    // view model.
                    case AreaTemplateType.SecuredAccess:
                        return SecuredAccessOptionTemplateSettingTemplate;
                    case AreaTemplateType.GuestPresenceDetection:
                        return GuestPresenceDetectionTemplateSettingTemplate;
                    // A ColorTemperature item still reaches its editor here even when the view
                    // model's manual control type list leaves that type out.
                    case AreaTemplateType.ColorTemperature:
                        return ColorTemperatureSettingTemplate;
                }
            }

            // Reached for non-enum items and for any AreaTemplateType value without a case, such
            // as a newly added kind.
            return null;
        }
    }
}
