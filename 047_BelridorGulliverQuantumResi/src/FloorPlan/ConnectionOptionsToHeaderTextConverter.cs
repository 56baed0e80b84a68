/*
 * Chooses the localized header text for a device's connection options overlay from the list of
 * options bound to it. More than one option always gives the output header. A single option is
 * labelled by its first connection type and, where needed, by the kind of object that owns it;
 * anything else yields null.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Converter that sets the header text for connection options based on number of connections
    /// </summary>
    public class ConnectionOptionsToHeaderTextConverter : IValueConverter
    {
        /// <summary>
        /// Converts connection options data into header text
        /// </summary>
        /// <param name="value">Instance of <see cref="IList{ConnectionOptionsOverlayData}"/></param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture type</param>
        /// <returns>Sting header text</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value, or a value of another type, leaves this null and the method returns
            // null.
            IList<ConnectionOptionsOverlayData> connectionOptionsData = value as IList<ConnectionOptionsOverlayData>;
            if (connectionOptionsData != null)
            {
                if (connectionOptionsData.Count == 1)  // We have only one connection. Set the name based on the connection type
                {
                    // Only the first connection type of the single option decides the header.
                    ConnectionType type = connectionOptionsData.First().ConnectionType.First();
                    // Wired inputs are tested first, before the parent-type checks below.
                    if (type.IsWiredInputConnection())
                    {
                        return VisualIdManager.GetManager().GetString(I18NStringKey.DP_Headers_Input);
                    }
                    else if (type.Parent != ConnectionType.Input)
                    {
                        // When the type's parent is Input but it is not a wired input, no branch
                        // matches and the header is null.
                        if (type == OutputConnection.PowerSupplyOutput)
                        {
                            // The power supply output is checked before the owner tests, so it
                            // gets the power header whatever owns it.
                            return VisualIdManager.GetManager().GetString(I18NStringKey.Power);
                        }
                        else if (connectionOptionsData.FirstOrDefault()?.ConnectionOwner is ControlStation)
                        {
                            // A control station owner gets the processor-connection header even
                            // when its type's parent is Output, because this test comes first.
                            return VisualIdManager.GetManager().GetString(I18NStringKey.DP_Headers_ProcConnect);
                        }
                        else if (type.Parent == ConnectionType.Output)
                        {
                            return VisualIdManager.GetManager().GetString(I18NStringKey.DP_Headers_Output);
                        }
                        else if (connectionOptionsData.First().ConnectionOwner is EnclosureDevice &&
                                ((Enclosure)(connectionOptionsData.First().ConnectionOwner as EnclosureDevice)?.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
                        {
                            // Last case: an enclosure device whose parent enclosure passes
                            // IsQSDinRailPanel also gets the output header; a single option that
                            // matches none of these gives null.
                            return VisualIdManager.GetManager().GetString(I18NStringKey.DP_Headers_Output);
                        }
                    }
                }
                else if (connectionOptionsData.Count > 1) // We have more than one connection. Set type to output only
                {
                    // Example: two options of any types give the output header, while an empty
                    // list matches neither count test and returns null.
                    return VisualIdManager.GetManager().GetString(I18NStringKey.DP_Headers_Output);
                }
            }

            return null;
        }

        /// <summary>
        /// Conversion back (not supported)
        /// </summary>
        /// <param name="value">Input value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture type</param>
        /// <returns>Nothing; always throws</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Header text cannot be turned back into connection options, so this always throws.
            throw new NotSupportedException();
        }
    }
}
