/*
 * Tracks, for the whole program, whether a command transaction is open and which command opened
 * it, and brackets each transaction for the registered data stores. BeforeExecute opens a
 * transaction only when none is open, raising the before event and then calling StartTransaction
 * on each store. AfterExecute closes it only for the command that opened it, calling
 * EndTransaction on each store and then raising the after event. Commands executed inside an open
 * transaction therefore join it. The two marker command classes throw from every member, so only
 * their types carry meaning.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommandFramework;

internal sealed class CommandManager : Singleton<CommandManager>, ICommandManager
{
    public event EventHandler? BeforeExecutingCommandTransactionEvent;

    public event EventHandler? AfterExecutingCommandTransactionEvent;

    /// <summary>
    /// Cleared by HandleException, AfterExecute and Reset; while it is true, BeforeExecute does
    /// nothing.
    /// </summary>
    private bool inTransaction;
    /// <summary>
    /// The command whose AfterExecute will close the transaction; HandleException leaves it set, so
    /// that AfterExecute still matches.
    /// </summary>
    private ICommand? transCommand;
    private readonly List<ICommandDataStorage> commandDataStorageList = [];

    #region Constructor

    internal CommandManager()
    {
    }

    #endregion

    #region External Errors

    /// <summary>
    /// CommandException Handler
    /// </summary>
    /// <param name="command"></param>
    /// <param name="err"></param>
    public void HandleException(ICommand command, Exception err)
    {
        // If we are in a transaction, the transaction must be ended
        if (command == transCommand)
        {
            // Only the flag is cleared; transCommand stays set, so a later AfterExecute for the
            // same command still ends the data stores and raises the after event.
            inTransaction = false;
        }
    }
    #endregion

    #region BeforeExecuting
    /// <summary>
    /// Any command (not users subclass) should call this command before it starts execution
    /// </summary>
    /// <param name="command"></param>
    public void BeforeExecute(ICommand command)
    {
        if (!inTransaction)
        {
            // Raised before the flag is set and before any store starts, so handlers still see no
            // open transaction.
            if (BeforeExecutingCommandTransactionEvent != null)
                BeforeExecutingCommandTransactionEvent(this, EventArgs.Empty);
            inTransaction = true;
            transCommand = command;
            StartDataStorageTransaction();
        }
    }

    #endregion

    #region AfterExecute

    /// <summary>
    /// Any command (not users subclass) should call this command before it ends execution
    /// </summary>
    /// <param name="command"></param>
    public void AfterExecute(ICommand command)
    {
        // If we are in a transaction, the transaction must be ended
        // Checking to make sure that the last command to start the transaction is ending it
        if (transCommand == command)
        {
            inTransaction = false;
            transCommand = null;
            EndDataStorageTransaction();
            // Raised only after every store has ended its transaction.
            if (AfterExecutingCommandTransactionEvent != null)
                AfterExecutingCommandTransactionEvent(this, EventArgs.Empty);
        }

    }
    #endregion

    public void EndDataStorageTransaction()
    {
        // Stores are called in registration order, the same order StartDataStorageTransaction
        // uses.
        for (int i = 0; i < commandDataStorageList.Count; i++)
        {
            commandDataStorageList[i].EndTransaction();
        }
    }

    public void StartDataStorageTransaction()
    {
        for (int i = 0; i < commandDataStorageList.Count; i++)
        {
            commandDataStorageList[i].StartTransaction();
        }
    }

    public void RegisterDataStorageManager(ICommandDataStorage dataStorageManager)
    {
        // A store already in the list, by Equals, is not added again, so it receives each start
        // and end call once.
        if (!commandDataStorageList.Contains(dataStorageManager))
        {
            commandDataStorageList.Add(dataStorageManager);
        }
    }

    #region Resetting the Command Manager
    /// <summary>
    /// The command manager doesn't reset on a session end, since the commands have already been performed.
    /// We need to call this function to reset out of the transaction sequence.
    /// </summary>
    public void Reset()
    {
        // Also drops every registered store, so stores must register again after a reset; no
        // events are raised and no store is ended.
        commandDataStorageList.Clear();
        transCommand = null;
        inTransaction = false;
    }
    #endregion
}

/// <summary>
/// Used to define the start of a transaction
/// This class is used to not persist transaction commands
/// </summary>
class StartTransactionCommand : ICommand
{
    private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

    public StartTransactionCommand()
    {
    }

    #region ICommand Members

    /// <summary>
    /// Always throws; instances of this type are markers and are not executed.
    /// </summary>
    public IDomainObject Execute()
    {
        throw new Exception(stringManager.GetExceptionString(I18NStringKey.InternalError, "StartTransactionCommand"));
    }

    public object?[] CommandParameters
    {
        get
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.InternalErrorCommandParameters, "StartTransactionCommand"));
        }
    }
    #endregion
}

/// <summary>
/// Used to define the end of a transaction
/// This class is used to not persist transaction commands
/// </summary>
class EndTransactionCommand : ICommand
{
    private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

    public EndTransactionCommand()
    {
    }

    #region ICommand Members

    public IDomainObject Execute()
    {
        throw new Exception(stringManager.GetExceptionString(I18NStringKey.InternalError, "EndTransactionCommand"));
    }

    public object?[] CommandParameters
    {
        get
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.InternalErrorCommandParameters, "EndTransactionCommand"));
        }
    }
    #endregion
}
