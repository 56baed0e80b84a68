/*
 * An error that logs itself, gives a user-facing description and says how the report shows it.
 */
namespace Belridor.PCDesigner.SystemSyncCommon
{
    public interface IError
    {
        void LogErrorMessage();

        /// <summary>
        /// Performs string substitution to create a friendly error message.
        /// </summary>
        string UserFacingErrorDescription();

        UserReportOptions UserReport { get; }
    }
}
