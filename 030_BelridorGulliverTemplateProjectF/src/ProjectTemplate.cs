/*
 * Keeps the single template record of the current project database and moves it in and out of the
 * database through stored procedures. Objects come only from Fetch, which reads the first row, or
 * from AddTemplateIfNotPresent, which inserts a row and builds the object from its arguments.
 * UpdateTemplate and Delete then change both the row and the in-memory copy. Setters are private,
 * so outside code sees only the values these methods last wrote. Every database call catches and
 * logs its own exceptions, so callers detect failure by a null result or by values that did not
 * change.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    [BelridorLoggingAttribute]
    public class ProjectTemplate
    {
        #region Private Fields

        /// <summary>
        /// Null until Fetch or AddTemplateIfNotPresent sets it, and set back to null by Delete.
        /// </summary>
        private Guid? templateID = null;
        private Guid? templateArtfiactID = null;
        private bool isSkeletonTemplate;

        #endregion Private Fields

        #region Public Properties

        public Guid? TemplateID
        {
            get
            {
                return templateID;
            }
            private set
            {
                // The inequality check only skips identical writes; nothing else reacts to the
                // change.
                if (templateID != value)
                {
                    templateID = value;
                }
            }
        }

        public Guid? TemplateArtifactID
        {
            get
            {
                return templateArtfiactID;
            }
            private set
            {
                if (templateArtfiactID != value)
                {
                    templateArtfiactID = value;
                }
            }
        }

        public bool IsSkeletonTemplate
        {
            get
            {
                return isSkeletonTemplate;
            }
            private set
            {
                if (isSkeletonTemplate != value)
                {
                    isSkeletonTemplate = value;
                }
            }
        }

        #endregion Public Properties

        private static ILogger<ProjectTemplate> Log
        {
            get
            {
                return BelridorLogging<ProjectTemplate>.Log;
            }
        }

        #region Private Constructor

        /// <summary>
        /// Private, so objects exist only through Fetch and AddTemplateIfNotPresent.
        /// </summary>
        private ProjectTemplate()
        { }

        #endregion Private Constructor

        #region Internal Methods

        /// <summary>
        /// Runs ins_InsertIfNotPresent_ProjectTemplate with the three values. The returned object
        /// is built from the arguments rather than read back, so it may differ from a row the
        /// database already kept. Any exception leaves template null, and the caller receives null.
        /// </summary>
        internal static ProjectTemplate AddTemplateIfNotPresent(Guid templateGuid, Guid? templateArtifactId, bool isSkeletonTemplate)
        {
            ProjectTemplate template = null;
            try
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("ins_InsertIfNotPresent_ProjectTemplate"))
                {
                    dbProvider.Add("@TemplateId", templateGuid);
                    dbProvider.Add("@TemplateArtifactId", templateArtifactId);
                    dbProvider.Add("@IsSkeletonTemplate", isSkeletonTemplate);
                    dbProvider.ExecuteNonQuery();
                }

                // Built only after ExecuteNonQuery returns, so a failed insert never yields an
                // object.
                template = new ProjectTemplate()
                {
                    TemplateID = templateGuid,
                    TemplateArtifactID = templateArtifactId,
                    IsSkeletonTemplate = isSkeletonTemplate,
                };
            }
            catch (Exception e)
            {
                Log.LogError(e, "myRoomXC | Failed to set template with ID: {TemplateGuid}", templateGuid);
            }

            return template;
        }

        /// <summary>
        /// Runs upd_UpdateIfEmpty_ProjectTemplate and then copies the arguments into this instance.
        /// On an exception the fields keep their old values and the same instance is still
        /// returned, so SetTemplate detects the failure by comparing IDs afterwards.
        /// </summary>
        internal ProjectTemplate UpdateTemplate(Guid templateGuid, Guid? templateArtifactId, bool isSkeletonTemplate)
        {
            try
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("upd_UpdateIfEmpty_ProjectTemplate"))
                {
                    dbProvider.Add("@TemplateId", templateGuid);
                    dbProvider.Add("@TemplateArtifactId", templateArtifactId);
                    dbProvider.Add("@IsSkeletonTemplate", isSkeletonTemplate);
                    dbProvider.ExecuteNonQuery();
                }

                this.TemplateID = templateGuid;
                this.TemplateArtifactID = templateArtifactId;
                this.IsSkeletonTemplate = isSkeletonTemplate;
            }
            catch (Exception e)
            {
                Log.LogError(e, "myRoomXC | Failed to update template with ID: {TemplateGuid} & artifactID : {TemplateArtifactId}", templateGuid, templateArtifactId);
            }

            return this;
        }

        #endregion Internal Methods

        #region Public Static Methods

        /// <summary>
        /// Reads only the first row of sel_ProjectTemplate. No row, or a failed read, gives null,
        /// which ProjectTemplateDBService treats as a database that is not a template.
        /// </summary>
        public static ProjectTemplate Fetch()
        {
            ProjectTemplate projectTemplate = null;

            try
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ProjectTemplate"))
                {
                    Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                    if (dataReader.Read())
                    {
                        projectTemplate = new ProjectTemplate();
                        projectTemplate.TemplateID = dataReader.GetGuid("TemplateID");
                        projectTemplate.IsSkeletonTemplate = dataReader.GetBool("IsSkeletonTemplate");
                        projectTemplate.TemplateArtifactID = dataReader.GetNullableGuid("TemplateArtifactID", false);
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "myRoomXC | Failed to read project template info.");
            }

            return projectTemplate;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs del_ProjectTemplate, which takes no parameters, and clears the fields only after it
        /// succeeds. The result is TemplateID == null: true after a delete, and false after an
        /// exception unless TemplateID was already null.
        /// </summary>
        public bool Delete()
        {
            try
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_ProjectTemplate"))
                {
                    dbProvider.ExecuteNonQuery();
                    this.TemplateID = null;
                    this.TemplateArtifactID = null;
                    this.IsSkeletonTemplate = false;
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "myRoomXC | Failed to delete project template ID: {TemplateId}.", this.TemplateID);
            }
            return TemplateID == null;
        }
        #endregion
    }
}
