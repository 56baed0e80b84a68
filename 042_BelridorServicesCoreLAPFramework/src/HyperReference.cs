/*
 * Link to a processor resource, such as a device or a link, by its href.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class HyperReference
    {
        public string href { get; set; }

        // named by 033 (DatabaseDefinitionManager picks the device's "Project" database by it)
        public string Type { get; set; }
    }
}
