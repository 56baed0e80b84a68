/*
 * Server choice that adds the type and the three option flags GetServerModelSolution matches on,
 * plus the cut sheet text.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class ServerModelSolution : HardwareModelSolution
    {
        public ServerType ServerType { get; set; }
        public bool VirtualServer { get; set; }
        public bool HighReliabilityServer { get; set; }
        public bool IncludeAccessories { get; set; }
        public string CutSheetInfo { get; set; }
    }
}
