/*
 * Solution option record carrying links to its area list and its unit item instance list.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO
{
    public class SolutionOptionDto : MyProjectsImportBaseDto
    {
        public MyProjectHrefDto Areas { get; set; }
        public MyProjectHrefDto UnitItemInstances { get; set; }

        /// <summary>
        /// UID and ParentUid are read from the JSON fields SolutionOptionUID and ScopeOfWorkUID
        /// instead of the base property names.
        /// </summary>
        [JsonProperty("SolutionOptionUID")]
        public override string UID { get; set; }

        [JsonProperty("ScopeOfWorkUID")]
        public override string ParentUid { get; set; }
        public int Number { get; set; }

        /// <summary>
        /// Both links must exist with a non-empty Href, because SolutionOption.Import reads them
        /// without further checks.
        /// </summary>
        protected override bool ValidateInternal()
        {
            /* Check if Area and Unit item list exists for this DTO / SolutionOption */
            return Areas != null && Areas.ValidateInternal()
                   && UnitItemInstances != null && UnitItemInstances.ValidateInternal();
        }
    }
}
