/*
 * Energy consumption source, Hvac or Lights, with zero meaning Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportTemplateResourceRepresentation
{
    public enum EnergyConsumptionSource
    {
        Unknown = 0, 
        Hvac = 1,
        Lights = 2
    }
}
