/*
 * Holds one stored setting as text: its name, the name of its serializeAs mode and its value.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    /// <summary>
    /// A single stored setting with its name, serialization mode and value.
    /// </summary>
    [BelridorLogging]
    internal struct SettingStruct
    {
        internal string name;
        internal string serializeAs;
        internal string value;
    }
}
