/*
 * Names exported artifact kinds, written as their exact member names, so SYSTEM_PROGRAMMING keeps
 * its uppercase form.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportObjectService
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ArtifactTypes
    {
        ProjectDatabase,
        PlanView,
        SYSTEM_PROGRAMMING
    }
}
