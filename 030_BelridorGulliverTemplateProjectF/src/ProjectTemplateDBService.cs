/*
 * Gives the template workflow one place to ask whether the attached project database is a template
 * and to change its template record. The ProjectTemplate property loads the record on first use
 * and caches it, and SetTemplate, ClearTemplateDetails and Cleanup keep that cache in line with
 * the database. MakeCurrentProjectAsTemplateProject calls the other members in a fixed order:
 * reset the project identity, delete the old record, store the place ID, write a fresh record,
 * then save the project.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    [BelridorLoggingAttribute]
    public class ProjectTemplateDBService
    {
        /// <summary>
        /// Cached record. Null means either that it has not been loaded yet or that no row exists.
        /// </summary>
        private ProjectTemplate projectTemplate;

        internal ProjectTemplateDBService()
        {
        }

        private static ILogger<ProjectTemplateDBService> Log
        {
            get
            {
                return BelridorLogging<ProjectTemplateDBService>.Log;
            }
        }

        public bool IsTemplateDB
        {
            get
            {
                return ProjectTemplate != null;
            }
        }

        public bool IsSkeletonTemplateDB
        {
            get
            {
                return IsTemplateDB && ProjectTemplate.IsSkeletonTemplate;
            }
        }

        public ProjectTemplate ProjectTemplate
        {
            get
            {
                // A null result is not stored, so while no row exists every access queries the
                // database again.
                if (projectTemplate == null)
                {
                    projectTemplate = ProjectTemplate.Fetch();
                }
                return projectTemplate;
            }
        }

        /// <summary>
        /// SetTemplate with Guid.Empty inserts a record if none exists. Otherwise it updates the
        /// existing one, because an empty new ID always passes the update check.
        /// </summary>
        public void ResetProjectDetailsForTemplatedProject()
        {
            Project project = Project.Fetch();
            project.ResetProjectGuidForTemplatedProject();
            Log.LogInformation("Templated Project Guid has been Reset");
            SetTemplate(Guid.Empty, null, false);
        }

        /// <summary>
        /// Drops the cache only when Delete succeeds, then reads again through the property, so it
        /// returns true only when no record comes back.
        /// </summary>
        public bool ClearTemplateDetails()
        {
            if (IsTemplateDB)
            {
                var status = ProjectTemplate.Delete();
                if (status)
                {
                    projectTemplate = null;
                }
            }
            return (ProjectTemplate == null);
        }

        /// <summary>
        /// Inserts when no record exists, updates when either the stored ID or the new ID is
        /// Guid.Empty, and otherwise leaves the record alone. For example, a stored ID A and a call
        /// with ID B only logs, and the method returns false. It returns true only when the cached
        /// record ends up with both templateID and templateArtifactId.
        /// </summary>
        public bool SetTemplate(Guid templateID, Guid? templateArtifactId, bool isSkeletonTemplate = false)
        {
            if (ProjectTemplate == null)
            {
                Log.LogInformation("myRoomXC | Inserting Project template details: TemplateID: {TemplateId}, TemplateArtifactID: {TemplateArtifactId}", templateID, templateArtifactId);
                projectTemplate = ProjectTemplate.AddTemplateIfNotPresent(templateID, templateArtifactId, isSkeletonTemplate);
            }
            else if (ProjectTemplate.TemplateID == Guid.Empty || templateID == Guid.Empty)
            {
                Log.LogInformation("myRoomXC | Updating Project template details: TemplateID: {TemplateId}, TemplateArtifactID: {TemplateArtifactId}", templateID, templateArtifactId);
                projectTemplate = ProjectTemplate.UpdateTemplate(templateID, templateArtifactId, isSkeletonTemplate);
            }
            else
            {
                Log.LogInformation("myRoomXC | Cannot update template details of a template with non-empty templateID. Current Template ID = {CurrentTemplateId}", ProjectTemplate.TemplateID);
            }

            if (projectTemplate != null && projectTemplate.TemplateID == templateID)
            {
                if (projectTemplate.TemplateArtifactID != templateArtifactId)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns only the SetTemplate result. The reset writes an empty-ID record,
        /// ClearTemplateDetails deletes it, and SetTemplate then inserts a record with the new ID.
        /// An exception before that point is logged and gives false.
        /// </summary>
        public bool MakeCurrentProjectAsTemplateProject(Guid? placeId)
        {
            bool status = false;
            try
            {
                Project project = Project.Fetch();
                ResetProjectDetailsForTemplatedProject();
                Log.LogInformation("myRoomXC |  Making Current Project As Template Project: Cleaned up existing project GUID & Cloud Data.");
                ClearTemplateDetails();
                Log.LogInformation("myRoomXC |  Making Current Project As Template Project: Cleaned up existing template details.");
                project.PlaceIntegrationDetails.PlaceId = placeId;
                Log.LogInformation("myRoomXC |  Making Current Project As Template Project: Adding Place Id {PlaceId} to Place Integration Details.", placeId);
                // EnableCloudSync.Value throws when it is null, which lands in the catch.
                Guid templateID = ProjectTemplateIdGenerator.GenerateTemplateId(project.EnableCloudSync.Value);
                Log.LogInformation("myRoomXC |  Making Current Project As Template Project: Generated Template ID {TemplateId}.", templateID);
                status = SetTemplate(templateID, null);
                Log.LogInformation("myRoomXC |  Making Current Project As Template Project: Added Template ID {TemplateId} to database.", templateID);
                Project.SaveProject(false, true);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "myRoomXC |  An error occurred while making current project as a template project.");
            }
            return status;
        }

        /// <summary>
        /// Only forgets the cache; the next access reads from the current project database.
        /// </summary>
        public void Cleanup()
        {
            this.projectTemplate = null;
        }

        public bool IsCreatingNewTemplateFromSkeleton()
        {
            return IsSkeletonTemplateDB;
        }
    }
}
