/*
 * Observers register on a processor-to-system map through AddObserver. They are told when a system
 * address changes, or when a processor address changes within a given system.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework;

internal interface IObservableProcessorToSystemMap
{
    void AddObserver(IProcessorToSystemMapObserver o);

    void RemoveObserver(IProcessorToSystemMapObserver o);
}

public interface IProcessorToSystemMapObserver
{
    void UpdateNewSystemAddress(ushort oldprocessorSystemAddress, ushort newprocessorSystemAddress);

    void UpdateNewProcessorAddress(uint oldprocessorAddress, uint newProcessorAddress, ushort systemAddress);
}
