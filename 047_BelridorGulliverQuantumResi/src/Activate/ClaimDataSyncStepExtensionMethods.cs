/*
 * Steps run Export, AfterExport, Import. GetNextStep maps Export to AfterExport and every other
 * step to Import, so Import stays on Import. GetPreviousStep maps Import to AfterExport and every
 * other step to Export.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public static class ClaimDataSyncStepExtensionMethods
    {
        public static ClaimDataSyncStep GetNextStep(this ClaimDataSyncStep claimDataSyncStep)
        {
            return (claimDataSyncStep == ClaimDataSyncStep.Export) ? ClaimDataSyncStep.AfterExport : ClaimDataSyncStep.Import;
        }

        public static ClaimDataSyncStep GetPreviousStep(this ClaimDataSyncStep claimDataSyncStep)
        {
            return (claimDataSyncStep == ClaimDataSyncStep.Import) ? ClaimDataSyncStep.AfterExport : ClaimDataSyncStep.Export;
        }
    }
}
