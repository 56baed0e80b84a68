/*
 * Area record from the web service. The JSON field ParentAreaUid maps to ParentUid, and this
 * type's own validation adds nothing, so only the base Name and UID checks apply.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO
{
    public class AreaDto : MyProjectsImportBaseDto
    {
        /* Note: ParentAreaUid is what myProjects interim schema literally has, so we rename it as ParentUid here and serialize via JsonPropertyAttribute */
        [JsonProperty("ParentAreaUid")]
        override public string ParentUid { get; set; }
        protected override bool ValidateInternal()
        {
            // As MP AreaType was not specifying Parent is required, this null could return true
            return true;
        }
    }
}
