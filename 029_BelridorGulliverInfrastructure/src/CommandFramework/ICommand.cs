/*
 * ICommand.Execute returns the domain object it affected, and CommandParameters exposes the
 * command's parameters. ICommandManager provides hooks before and after a command, an exception
 * hook, events around a command transaction, and start and end calls for a data-storage
 * transaction. ICommandDataStorage is what registers through RegisterDataStorageManager to take
 * part in that transaction.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommandFramework;

public interface ICommand
{
    IDomainObject Execute();

    object[] CommandParameters { get; }
}

public interface ICommandManager
{
    event EventHandler AfterExecutingCommandTransactionEvent;

    event EventHandler BeforeExecutingCommandTransactionEvent;

    void AfterExecute(ICommand command);

    void BeforeExecute(ICommand command);

    void EndDataStorageTransaction();

    void HandleException(ICommand command, Exception err);

    void RegisterDataStorageManager(ICommandDataStorage dataStorageManager);

    void StartDataStorageTransaction();

    void Reset();
}

public interface ICommandDataStorage
{
    void StartTransaction();

    void EndTransaction();
}
