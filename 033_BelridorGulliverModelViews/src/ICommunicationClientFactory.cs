/*
 * Creates a communication client of a given type for a processor, with an optional work sequencer
 * and an optional TCP timeout. Leaving either as null leaves that choice to the factory.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews {
    /// <summary>
    /// Provides way to create <see cref="ICommunicationClient"/>
    /// </summary>
    public interface ICommunicationClientFactory {
        ICommunicationClient CreateClient(ProcessorModelView processor, CommunicationClientType clientType, IWorkSequencer workSequencer = null, int? tcpCommunicationTimeout = null);
    }
}
