using System;

using Belridor.Gulliver.Infrastructure.ProgressNotifier;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Declaration for EventHandler to be called on Progress update
    /// </summary>
    /// <param name="progressUpdateEventArgs"></param>
    public delegate void ProjectLoadingProgressEventHandler(LoadingProgressEventArgs progressUpdateEventArgs);
}
