/*
 * Designer configure message type strings, held as constants whose values equal their names, Error
 * and Warning.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator
{
    /// <summary>
    /// Constants for DesignerConfigureMessageType
    /// </summary>
    public static class DesignerConfigureMessageType
    {
        public const string Error = nameof(Error);
        public const string Warning = nameof(Warning);
    }
}
