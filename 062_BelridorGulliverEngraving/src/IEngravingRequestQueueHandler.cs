/*
 * Disposable contract for subscribing to a personalization's engraving entries, which a callback
 * delivers together with that ID.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.Engraving;
public interface IEngravingRequestQueueHandler : IDisposable
{
    void Subscribe(Guid personalizationId, Action<Guid, List<EngravingDownloadedData>> EngravingDataFoundCallBack);
}
