/*
 * Classifies how severe an exception is, and the class is meant to drive logging and UI handling
 * unless the caller overrides it. Members are numbered implicitly from Unknown = 0:
 * ApplicationFatal is 1, ValidationFailure 2, BusinessRule 3, LogOnly 4, DatabaseFatal 5,
 * ApplicationFatalButNoStackTrace 6, ConversionFailure 7, then Normal 8 and Soft 9, the defaults
 * that some of the infrastructure's exceptions name, then the further severities that 029's callers
 * name (Error 10 to RequiredActionTaken 25), each after the last so that no stored number moves.
 * Inserting a member in the middle
 * would shift every later value that is stored or compared as a number. The I18N reader instance
 * takes a severity in two of its exception-string overloads.
 */
namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// ExceptionSeverity: An robust measure for exception severity that automatically determines logging and UI behavior,
    /// but always can be overridden by the calling code.
    /// </summary>
    public enum ExceptionSeverity
    {
        /// <summary>
        /// Zero is the default for an unset field, so an exception whose severity was never
        /// assigned reads as Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// A problem that is likely to crash the application when the user does the next thing.  Full stack traces are 
        /// logged and mentioned in the user interface.  Use this if the exception was likely already sent up to the UI
        /// by way of another exception that was not properly handled, or if the code is so fundamentally broken that it
        /// cannot proceed.
        /// </summary>
        ApplicationFatal,

        /// <summary>
        /// Error due to incorrect user input, which would occur during their normal workflov.  It represents a problem
        /// that we expect a tech to experience during their normal workflow using the app.  For instance, they could deploy
        /// duplicate addresses or other invalid data, which is why we should display a dialog to inform them of the problem 
        /// and prevent further operation until it is corrected.
        /// </summary>
        ValidationFailure,

        /// <summary>
        /// Error due to incorrect user input, which would occur during their normal workflov.  It represents a problem
        /// that we expect a tech to experience during their normal workflow using the app.  This is like a validation
        /// error except it doesn't mandate showing a dialog, since it can also be shown on a banner or inline with
        /// an input control.
        /// </summary>
        BusinessRule,

        /// <summary>
        /// This is not truly an error, but something we want to log because it might indicate a problem or provide 
        /// important debug or tooling clues.  Use this when you find a defect in Gulliver, but you don't want to 
        /// ask the user to submit a bug.  Log a bug for fixing Gulliver instead.
        /// </summary>
        LogOnly,

        /// <summary>
        /// Exception is due to the database being in some inconsistent state that needs to be restored from backup.
        /// Results in a special Home Page UI display that links to website info about how to do so.
        /// </summary>
        DatabaseFatal,

        /// <summary>
        /// Same as ApplicationFatal but stack trace is not included. This option is mostly used when exception is caught twice. 
        /// This could happen when 
        /// 1. the exception is first caught at the lowest level possible before passing to upper level for further processing possibly adding more information in the inner exception.
        /// 2. the exception is later caught from the inner exception and assigned severity the usual way. Should we get the stack trace in both? Normally, no. The decision should be made
        /// on a case by case. This should tested appropriately for consistently expected results to occur. 
        /// </summary>
        ApplicationFatalButNoStackTrace,

        /// <summary>
        /// Used when a model or project conversion error occurs.
        /// </summary>
        ConversionFailure,

        Normal,

        Soft,

        Error,
        Warning,
        Information,
        Debug,
        Critical,
        NonCritical,
        High,
        Highest,
        Medium,
        Caught,
        Unexpected,
        ConstraintViolation,
        ApplicationMisuse,
        ApplicationMessage,
        ApplicationMessageAndLog,
        RequiredActionTaken,

        // The members that the catalogue (036) names.
        Fatal = 27,
        SevereIssue = 28,

        // The members that the exception dialog (046) names.
        ErrorOrFatal = 29,
        ErrorExitApplication = 30,

        // The member that the SQLite database conversion (052) names.
        Unhandleable = 31,
        // members named by 007, written here; numbers not in the first commit
        Block = 32,
        Minor = 33,
        ERRORLOG_CONSOLE = 35,
        LOW = 36,
        Hard = 38,
        Notification = 39,
        // members named by 047, written here; numbers not in the first commit
        ExceptionDebugStop = 40,
        FatalError = 41,
        Printed = 42,
        Retry = 43,
        UserFacing = 44
    }
}
