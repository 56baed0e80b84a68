/*
 * Plain data that GetPMSServerInfo fills from the first row of a model info id's table.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class PMSServerInfo
    {
        public uint ModelInfoId { get; set; }
        public string ModelNumber { get; set; }
        public PMSServerType PMSServerType { get; set; }
        public string CutSheetInfo { get; set; }
    }
}
