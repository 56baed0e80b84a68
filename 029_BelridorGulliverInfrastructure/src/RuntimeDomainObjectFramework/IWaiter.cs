namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Interface that specifies the contract for the runtime layer waiter implementation.
    /// </summary>
    public interface IWaiter
    {
        /// <summary>
        /// Gets or sets a value indicating whether the command is completed or not.
        /// </summary>
        bool IsCompleted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the command is processed or not.
        /// </summary>
        bool IsProcessed { get; set; }

        /// <summary>
        /// Gets the Message Result.
        /// </summary>
        MessageResult Result { get; }

        /// <summary>
        /// Gets the Property Name.
        /// </summary>
        string PropertyName { get; }

        /// <summary>
        /// Gets the Object Type.
        /// </summary>
        ObjectType ObjectType { get; }

        /// <summary>
        /// Method that gets called after processing of the command is done.
        /// </summary>
        /// <param name="propertyName">CPS name.</param>
        /// <param name="result">Message Result.</param>
        /// <param name="type">Object Type.</param>
        void OnCommandCompleted(string propertyName, MessageResult result, ObjectType type);

        /// <summary>
        /// Callback method that gets called after the async execute command is completed.
        /// </summary>
        /// <param name="asynchResult">Async Result.</param>
        void OnAsyncExecuteCompleted(System.IAsyncResult asynchResult);

        /// <summary>
        /// Event that notifies that the command has completed.
        /// </summary>
        event CommandCompletedEventHandler CommandCompleted;
    }
}
