/*
 * Holds the outcome of one project file action. The action type, status and file name are fixed at
 * construction, while Exception and Message can also be set later. The constructors chain from the
 * three-argument one, adding either a result object or an exception, and then optionally a
 * message.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Project Result
    /// </summary>
    public class ProjectFileActionResult
    {
        /// <summary>
        /// Gets the status.
        /// </summary>
        public ActionStatus Status { get; private set; }

        /// <summary>
        /// Gets the result object.
        /// </summary>
        public object ResultObject { get; private set; }

        /// <summary>
        /// Gets or sets the exception.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets the name of the project file.
        /// </summary>
        public string ProjectFileName { get; private set; }

        /// <summary>
        /// Gets the project file action type.
        /// </summary>
        public ProjectFileActionType ProjectFileActionType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFileActionResult" /> class.
        /// </summary>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="status">The status.</param>
        /// <param name="projectFileName">Name of the project file.</param>
        public ProjectFileActionResult(ProjectFileActionType actionType, ActionStatus status,
                                        string projectFileName)
        {
            // Every other constructor runs this one first, so these three values are always set.
            // ResultObject, Exception and Message stay null unless supplied.
            this.Status = status;
            this.ProjectFileName = projectFileName;
            this.ProjectFileActionType = actionType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFileActionResult" /> class.
        /// </summary>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="status">The status.</param>
        /// <param name="projectFileName">Name of the project file.</param>
        /// <param name="resultObject">The result object.</param>
        public ProjectFileActionResult(ProjectFileActionType actionType, ActionStatus status, string projectFileName,
            object resultObject)
            : this(actionType, status, projectFileName)
        {
            // Stored as object. An Exception passed through a variable typed as object lands here,
            // not in the Exception property.
            this.ResultObject = resultObject;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFileActionResult" /> class.
        /// </summary>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="status">The status.</param>
        /// <param name="projectFileName">Name of the project file.</param>
        /// <param name="exception">The exception.</param>
        public ProjectFileActionResult(ProjectFileActionType actionType, ActionStatus status, string projectFileName,
            Exception exception)
            : this(actionType, status, projectFileName)
        {
            // For a literal null as the fourth argument, C# picks this overload because Exception
            // is more specific than object, so ResultObject stays null.
            this.Exception = exception;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFileActionResult" /> class.
        /// </summary>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="status">The status.</param>
        /// <param name="projectFileName">Name of the project file.</param>
        /// <param name="resultObject">The result object.</param>
        /// <param name="message">The message.</param>
        public ProjectFileActionResult(ProjectFileActionType actionType, ActionStatus status, string projectFileName,
            object resultObject, string message)
            : this(actionType, status, projectFileName, resultObject)
        {
            // Set after the chained constructor has stored the result object.
            this.Message = message;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFileActionResult" /> class.
        /// </summary>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="status">The status.</param>
        /// <param name="projectFileName">Name of the project file.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="message">The message.</param>
        public ProjectFileActionResult(ProjectFileActionType actionType, ActionStatus status, string projectFileName,
            Exception exception,
            string message)
            : this(actionType, status, projectFileName, exception)
        {
            // Like the result-object variant, but runs after the exception is stored. Message also
            // stays settable afterwards.
            this.Message = message;
        }
    }
}
