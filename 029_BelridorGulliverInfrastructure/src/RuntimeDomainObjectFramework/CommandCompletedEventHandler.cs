namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Signature for handlers of the CommandCompleted event; each handler receives the sender and
    /// that completion's CommandCompletedEventArgs.
    /// </summary>
    public delegate void CommandCompletedEventHandler(object sender, CommandCompletedEventArgs e);
}
