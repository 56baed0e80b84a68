namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    /// <summary>
    /// Generalized abstraction to encapsulate invoking CommunicationFailed
    /// </summary>
    public delegate void CommunicationFailureInvoker(object sender = null);
}
