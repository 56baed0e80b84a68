/*
 * The project as returned by the service after an export: the details plus a scope of work number,
 * a uid and its revisions.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.MyProjectsImportExport
{    
    public class MyProjectExportResponseProjectDto : MyProjectExportProjectDetailsDto
    {
        public int ScopeOfWorkNumber { get; set; }
        public string Uid { get; set; }
        public List<MyProjectRevisionDto> Revisions { get; set; }

        public MyProjectRevisionDto LatestRevision 
        {
            get
            {
                var revisions  = Revisions;
                if (revisions == null) return null;
                // Picks the highest RevisionNumber. The result is null when the list is null or
                // empty. Among equal numbers the first listed wins, since OrderByDescending is
                // stable.
                return revisions.OrderByDescending(revision => revision.RevisionNumber).FirstOrDefault();
            }
        }
    }
}
