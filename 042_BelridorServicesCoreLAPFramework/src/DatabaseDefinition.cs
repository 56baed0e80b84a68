/*
 * A project database on the processor and its status.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class DatabaseDefinition
    {
        public string href { get; set; }
        public string Name { get; set; }
    }

    public class DatabaseStatus
    {
        public string href { get; set; }
        public string DataIntegrity { get; set; }
    }
}
