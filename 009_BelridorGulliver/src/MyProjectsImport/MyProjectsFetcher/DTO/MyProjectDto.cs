/*
 * Project list entry holding the link to the project's solution options and a modification time
 * string.
 */
using System;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO
{
    public class MyProjectDto : MyProjectsImportBaseDto
    {
        // This is the user defined part number of the myProject file, we dont really care about it, but using this for comparing two projects
        public string ProjectNumber { get; set; }
        public MyProjectHrefDto SolutionOptions { get; set; }

        public string ModifiedAt { get; set; }
        
        /// <summary>
        /// Valid only with a solution options link whose Href is non-empty and a non-empty
        /// ModifiedAt. ProjectNumber is not checked.
        /// </summary>
        protected override bool ValidateInternal()
        {
            /* Check if SolutionOption List exists for this DTO! */
            return SolutionOptions != null && SolutionOptions.ValidateInternal() 
                && !String.IsNullOrEmpty(ModifiedAt);
        }
    }
}
