/*
 * Contract for a disposable source of downloaded engraving entries. Entries are looked up by
 * position, with or without a gang. Found images are reported through a callback, and the contract
 * also offers waiting, a completeness check and clean-up.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.Engraving;

public interface IEngravingDataProvider : IDisposable
{
    EngravingDownloadedData GetEngravingData(int positionNumber, EngravingStoreData engravingStoreData, Action<EngravingDownloadedData> ImageFoundCallBack);
    EngravingDownloadedData GetEngravingData(int gangNumber, int positionNumber, EngravingStoreData engravingStoreData, Action<EngravingDownloadedData> ImageFoundCallBack);
    void CleanUp();
    void WaitForDataLoading();
    bool IsAllDataLoaded(IEnumerable<EngravingStoreData> engravingStoreDataCollection);
}
