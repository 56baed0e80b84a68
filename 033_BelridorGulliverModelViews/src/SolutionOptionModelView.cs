/*
 * Wraps one saved solution option so the UI can show its name and revision, import it into the
 * open project and remember which option that was. Import stores the caller's callback, turns off
 * autosave for the duration, and relays each import message through MyProjectEventHandler. The
 * choice is kept as the option's Guid in the project's MyProjectDetails: UpdateSavedSolutionOption
 * writes it, ResetSavedSolutionOption clears it, and Load reads it back, finding the option again
 * by that Guid in a MyProject.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews.Enums;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.Enum;
using Belridor.Gulliver.MyProjectsImportExport;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// SolutionOption refers to a solution-related item or option within the context of 
    /// managing projects in Gulliver.
    /// </summary>
    public class SolutionOptionModelView
    {
        /// <summary>
        /// Handler for ImportSummary
        /// </summary>
        /// <param name="status">Import status.</param>
        /// <param name="message">import object.</param>
        public delegate void ImportSummaryUpdateHandler(MyProjectsImportMessageType status, Object message);

        /// <summary>
        /// Set by Import and read by MyProjectEventHandler; a later Import replaces it.
        /// </summary>
        private SolutionOptionModelView.ImportSummaryUpdateHandler importSummaryUpdateHandler;

        /// <summary>
        /// Constructor for the SolutionOptionModelView.
        /// </summary>
        /// <param name="solutionOption"></param>
        internal SolutionOptionModelView(SolutionOption solutionOption)
        {
            this.SolutionOption = solutionOption;
        }

        /// <summary>
        /// Gets or sets the SolutionOption Object.
        /// </summary>
        private SolutionOption SolutionOption { get; set; }

        /// <summary>
        /// Get the SolutionOption name.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.SolutionOption != null)
                {
                    // Joins the name and the number with a space, e.g. name "Option A" and number
                    // 3 give "Option A 3".
                    return $"{this.SolutionOption.SolutionOptionDto.Name} {this.SolutionOption.SolutionOptionDto.Number}";
                }
                return string.Empty;
            }
        }


        /// <summary>
        /// Gets the number of solution-option.
        /// </summary>
        public int RevisionNumber
        {
            get
            {
                if (this.SolutionOption != null)
                {
                    return this.SolutionOption.SolutionOptionDto.Number;
                }
                return 0;
            }
        }

        /// <summary>
        /// Imports the solution option into My Project.
        /// </summary>
        /// <param name="eventHandler">Handler for getting event details and import status.</param>
        public void Import(SolutionOptionModelView.ImportSummaryUpdateHandler eventHandler)
        {
            // With no option this does nothing, and the handler is not stored either.
            if (this.SolutionOption != null)
            {
                this.importSummaryUpdateHandler = eventHandler;
                // The using block turns autosave back on when it is disposed, including when
                // Import throws.
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    this.SolutionOption.Import(ProjectModelView.Project, this.MyProjectEventHandler);
                }
            }
        }

        /// <summary>
        /// Updates the Gulliver project by saving the DTO parameters in the project details.
        /// </summary>
        public void UpdateSavedSolutionOption()
        {
            // Load relies on this Guid to find the same option again later.
            ProjectModelView.Project.MyProjectDetails.SolutionOptionGuid = this.SolutionOption.Guid;
        }

        /// <summary>
        /// Resets the saved solutionOption details in the project.
        /// </summary>
        public static void ResetSavedSolutionOption()
        {
            ProjectModelView.Project.MyProjectDetails.SolutionOptionGuid = Guid.Empty;
        }

        /// <summary>
        /// Loads a SolutionOptionModelView for the given Gulliver project.
        /// </summary>
        /// <param name="myProjectModelView">The MyProjectModelView to load the solution option from.</param>
        /// <returns>A SolutionOptionModelView for the given gulliver project, or null if not found.</returns>
        public static SolutionOptionModelView Load(MyProjectModelView myProjectModelView)
        {
            // Returns null when no Guid is saved, or when the saved Guid is not found in the given
            // MyProject.
            if (HasSavedSolutionOption())
            {
                var solutionOptionGuid = ProjectModelView.Project.MyProjectDetails.SolutionOptionGuid.ToString();
                var solutionOption = myProjectModelView.MyProject.GetSolutionOption(solutionOptionGuid);

                if (solutionOption != null)
                {
                    return new SolutionOptionModelView(solutionOption);
                }
            }
            return null;
        }

        /// <summary>
        /// Checks if a valid solution option has been set in the current project.
        /// </summary>
        /// <returns>True when a valid solution option has been set in the project, otherwise false.</returns>
        internal static bool HasSavedSolutionOption()
        {
            return ProjectModelView.Project.MyProjectDetails.SolutionOptionGuid != Guid.Empty;
        }

        /// <summary>
        /// Event handler for MyProject status.
        /// </summary>
        /// <param name="status">Status of import.</param>
        /// <param name="message">import object to be shown in the import progress.</param>
        private void MyProjectEventHandler(ImportMessageType status, object message)
        {
            if (this.importSummaryUpdateHandler != null)
            {
                // The enum cast maps by underlying numeric value, so the members of
                // ImportMessageType and MyProjectsImportMessageType must line up for messages to
                // keep their meaning.
                this.importSummaryUpdateHandler((MyProjectsImportMessageType)status, message);
            }
        }
    }
}
