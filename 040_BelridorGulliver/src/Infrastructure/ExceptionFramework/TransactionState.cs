/*
 * Records the outcome of a database transaction alongside an exception. Unknown is 0 and so is the
 * value of an unset field; NotApplicable is 1, and the rollback and commit outcomes follow as 2 to
 * 5, each split into success and failure.
 */
namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// Exceptions contain an optional section to hold database rollback status information. This is mostly used to be able
    /// to alert the end-user than no database work has been successfully performed.  It can also be useful when seeing a 
    /// SQL exception on the home page, where it is most likely due to a database migration event that left the database
    /// partially migrated.  At that point, users could be strongly encouraged to restore from backup and immediately
    /// rollback their database, which would be a smoothe operation when neither a commit nor rollback exception is 
    /// thrown.
    /// </summary>
    public enum TransactionState
    {
        Unknown = 0,
        NotApplicable,
        RollbackSucceeded,
        RollbackFailed,
        CommitSucceeded,
        CommitFailed
    }
}
