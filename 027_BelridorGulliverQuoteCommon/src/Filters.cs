/*
 * Contracts for the filters: a per-object inclusion test, the extra line-item test for
 * wall-station devices, and the model-support check that the panel and sensor filters consult when
 * one is set.
 */
namespace Belridor.Gulliver.Quote.Common
{
    using DomainObjects;
    using InfoObjects.ModelInfo;
    public interface IControlStationDeviceDataFilter : IBelridorCloudDataFilter<ControlStationDevice>
    {
        bool CanAddDeviceLineItem(ControlStationDevice controlStationDevice);
    }

    /// <summary>
    /// Contravariant in T, so a filter for a base domain type can be used where a filter for a
    /// derived type is expected.
    /// </summary>
    public interface IBelridorCloudDataFilter<in T> where T: ProjectDomainObjectBase
    {
        bool IsIncluded(T domainObject);
    }

    public interface IModelFilter
    {
        bool IsModelSupported(ModelInfo modelInfo, ProjectDomainObjectBase domainObject);
    }
}
