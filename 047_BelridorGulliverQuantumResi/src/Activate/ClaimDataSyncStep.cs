/*
 * Three steps numbered 0 to 2; Export = 0 is the default.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ClaimDataSyncStep
    {
        Export = 0,
        AfterExport = 1,
        Import = 2
    }
}
