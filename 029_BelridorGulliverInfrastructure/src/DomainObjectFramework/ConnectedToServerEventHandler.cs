using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Defines the supported <see cref="EventHandler{T}"/> delegate.
    /// </summary>
    public delegate void ConnectedToServerEventHandler(object sender, ConnectedToServerEventArgs e);
}
