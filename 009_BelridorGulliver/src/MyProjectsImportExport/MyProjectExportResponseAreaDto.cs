/*
 * An area as returned by the service: a flat record that points to its parent through
 * ParentAreaUid and carries a sort order and area id.
 */
namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectExportResponseAreaDto
    {        
        public string Name { get; set; }
        public string Uid { get; set; }
        public string SolutionOptionUid { get; set; }
        public bool IsBaseArea { get; set; }
        public int SortOrder { get; set; }
        public uint AreaId { get; set; }
        public string ParentAreaUid { get; set; }
    }
}
