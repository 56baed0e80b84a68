/*
 * Carries a thing name for one entry in a system component list.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class SystemComponentDto
    {
        public string ThingName { get; set; }
    }
}
