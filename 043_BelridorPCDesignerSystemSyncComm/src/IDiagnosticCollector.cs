/*
 * Gathers the diagnostics for one run: recoverable errors keyed to their Remedy, non-recoverable
 * errors, and warnings, each added through its own method.
 */
using System.Collections.Generic;

namespace Belridor.PCDesigner.SystemSyncCommon
{
    public interface IDiagnosticCollector
    {
        /// <summary>
        /// All of the errors we've found so far.
        /// These errors are recoverable, and will be attempted to be automatically corrected.
        /// </summary>
        Dictionary<IRecoverableError, Remedy> RecoverableErrors { get; }

        /// <summary>
        /// A list of all of the errors that we know cannot be recovered from.
        /// </summary>
        IEnumerable<INonRecoverableError> NonRecoverableErrors { get; }

        /// <summary>
        /// A list of all of the warnings that were caught from running on this project.
        /// </summary>
        IEnumerable<IWarning> Warnings { get; }

        void AddNonRecoverableError(INonRecoverableError nonRecoverableError);

        void AddRecoverableError(IRecoverableError recoverableError);
        /// <summary>
        /// A Remedy throws if Run is called a second time, so a remedy passed here must not have
        /// been run already.
        /// </summary>
        void AddAndRunRemedyForRecoverableError(IRecoverableError recoverableError, Remedy remedy);
        void AddWarning(IWarning warning);
    }
}
