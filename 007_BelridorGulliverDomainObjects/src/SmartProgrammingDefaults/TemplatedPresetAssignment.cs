/*
 * Describes one preset assignment inside a default programming template as read from JSON: the
 * control type it applies to, the load types it skips, the command to issue and that command's
 * parameters. Enum values are written and read by name rather than by number, and the parameter
 * dictionary's enum keys go through their own converter.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.SmartProgrammingDefaults
{
    #region TemplatedPresetAssignment

    public class TemplatedPresetAssignment
    {
        #region Properties

        [JsonConverter(typeof(StringEnumConverter))]
        public ControlType AssignableControlType { get; set; }

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<LoadType> ExcludedLoadTypes { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public AssignmentCommandType AssignmentCommandType { get; set; }

        [JsonConverter(typeof(DictionaryAssignmentCommandParameterTypeConverter))]
        public Dictionary<AssignmentCommandParameterType, string> AssignmentCommandParameters { get; set; }
        #endregion
    }

    #endregion
}
