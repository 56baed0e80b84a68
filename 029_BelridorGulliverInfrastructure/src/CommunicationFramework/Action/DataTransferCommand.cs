/*
 * Abstract base for commands that send raw data blocks to a processor. It adds nothing to Command
 * except passing an optional cancellation token through.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;
using System.IO.Compression;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    public abstract class DataTransferCommand : Command
    {
        /// <summary>
        /// The default token can never be cancelled.
        /// </summary>
        protected DataTransferCommand(CancellationToken cancellationToken = new CancellationToken()) :
            base(cancellationToken)
        {

        }
    }
}
