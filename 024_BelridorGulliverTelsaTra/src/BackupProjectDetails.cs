/*
 * Records a local project backup for one user: its identity, file location, place and artifact
 * links, and sync flags. The constructor rejects blank strings and empty Guids before assigning
 * anything. Equals and GetHashCode rest only on UserId and GUIProjectId, so two records for the
 * same user and project compare equal whatever their paths or times.
 */
using System;
using System.Linq;

namespace Belridor.Gulliver.TelsaTra
{
    public class BackupProjectDetails : IBackupProjectDetails
    {
        #region Private Class Variables
        private string projectName;
        #endregion Private class variables

        #region Constructor
        /// <summary>
        /// Throws ArgumentNull Exception
        /// </summary>
        public BackupProjectDetails(string projectName, Guid guiProjectId, string filepath, string userId, string countryName, string stateName, string cityName)
        {
            // Validation runs before any assignment, so a bad argument never leaves a half-built
            // object. The ProjectName setter below checks the name again.
            ValidateArguments(projectName, filepath, userId, countryName, stateName, cityName);
            ValidateArguments(guiProjectId);
            this.GUIProjectId = guiProjectId;
            this.FilePath = filepath;
            this.UserId = userId;
            this.CountryName = countryName;
            this.StateName = stateName;
            this.CityName = cityName;
            this.ProjectName = projectName;
        }

        #endregion Constructor
        #region Public Method/Properties
        public string CountryName { get; private set; }
        public string StateName { get; set; }
        public string CityName { get; set; }

        /// <summary>
        /// Throws ArgumentNull Exception
        /// </summary>
        public string ProjectName
        {
            get
            {
                return projectName;
            }
            set
            {
                // Assigning the current name skips validation. A different value that is null,
                // empty or whitespace throws, and the old name stays.
                if (projectName != value)
                {
                    ValidateArguments(value);
                    projectName = value;
                }
            }
        }

        public DateTime LastBackupTime { get; set; }

        public System.Guid? PlaceId { get; set; }

        public System.Guid? ArtifactId { get; set; }

        public System.Guid? DesignOptionId { get; set; }

        public string FilePath { get; private set; }

        public bool IsUploaded { get; set; }

        public string UserId { get; private set; }

        public System.Guid GUIProjectId { get; private set; }

        public bool IsDismissed { get; set; }

        public bool NeedSync { get; set; }
        #endregion Publich Method/Properties

        public override bool Equals(object obj)
        {
            var projBackupDetails = obj as BackupProjectDetails;
            // Compares the same two fields as GetHashCode, so these records work as dictionary or
            // set keys by user and project.
            return projBackupDetails != null && this.UserId == projBackupDetails.UserId && this.GUIProjectId == projBackupDetails.GUIProjectId;
        }
        public override int GetHashCode()
        {
            // Summing the two hashes gives equal objects equal codes. UserId cannot be blank here,
            // because the constructor rejects it and its setter is private.
            return this.UserId.GetHashCode() + this.GUIProjectId.GetHashCode();
        }

        private static void ValidateArguments(params string[] properties)
        {
            // Any null, empty or whitespace argument throws an ArgumentNullException that names no
            // parameter.
            if (properties.Any(property => string.IsNullOrWhiteSpace(property)))
                throw new ArgumentNullException();
        }

        private static void ValidateArguments(params System.Guid[] properties)
        {
            if (properties.Any(property => property == System.Guid.Empty))
                throw new ArgumentNullException();
        }
    }
}
