/*
 * Wraps a one-time automatic fix. Run calls the subclass's TryRemedy, records whether it
 * succeeded, then calls the success or failure hook, and that recorded outcome picks the
 * user-facing message. UserReportOptions says how each error or warning found appears in the final
 * report.
 */
using System;

namespace Belridor.PCDesigner.SystemSyncCommon
{

    public abstract class Remedy
    {
        /// <summary>
        /// This is null until Run has been called and then true or false, and it also blocks a
        /// second run.
        /// </summary>
        private bool? didSucceed;

        /// <summary>
        /// Before Run has completed, didSucceed is null, so the failure message is returned.
        /// </summary>
        public string UserFacingActionTakenMessage => (didSucceed == true) ? ActionTakenMessageOnSuccess : UserActionMessageOnFailure;
        protected abstract string ActionTakenMessageOnSuccess { get; }
        protected abstract string UserActionMessageOnFailure { get; }

        protected abstract void TryRemedy();
        protected abstract void OnRemedyFailure(Exception ex);

        protected abstract void OnRemedySuccess();

        public void Run()
        {
            if (didSucceed.HasValue)
            {
                throw new InvalidOperationException("Attempted to run remedy twice. This is illegal.");
            }
            try
            {
                TryRemedy();
                // OnRemedySuccess runs inside the try, so if it throws, the outcome is flipped to
                // false and OnRemedyFailure is called as well.
                didSucceed = true;
                OnRemedySuccess();
            }
            catch (Exception ex)
            {
                didSucceed = false;
                OnRemedyFailure(ex);
            }
        }

    }

    public enum UserReportOptions
    {
        /// <summary>
        /// This error/warning will not get reported to the user via the final after action report.
        /// </summary>
        DoNotShowToUser,
        /// <summary>
        /// When we find this error/warning, it can be automatically fixed. Show it in the report as auto-fixed.
        /// </summary>
        ShowAsAutoFixedInAfterActionReport,

        /// <summary>
        /// When we find this error/warning, an automatic fix was attempted but failed. Show it in the report as auto-fix failed.
        /// </summary>
        ShowAsAutoFixFailedInAfterActionReport,
        /// <summary>
        /// This error/warning needs to be fixed by the user. Show it in the report as needing to be fixed by the user.
        /// </summary>
        ShowAsNeedsUserAction,
        /// <summary>
        /// This error is not recoverable, and it will be shown as such.
        /// </summary>
        ShowAsNonRecoverableError,
        ShowAsLeftDefault,
        // members named by 047, written here; numbers not in the first commit
        ReportAsError = 6,
        Unspecified = 7
    }
}
