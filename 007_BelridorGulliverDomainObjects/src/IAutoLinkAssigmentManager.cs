/*
 * Picks a Processor for an area and object type, needing one free address unless asked for more,
 * exposes the last processor used, and returns processor labels; ClearLabelCache and CleanUp reset
 * its state.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IAutoLinkAssigmentManager
    {
        Processor LastUsedProcessor { get; }

        void CleanUp();

        void ClearLabelCache();

        string GetProcessorLabel(Processor processor);

        Processor GetAutoAssignedProcessor(Area area, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo deviceModel = null, int numberOfFreeAddressRequired = 1);
    }
}
