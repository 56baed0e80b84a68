/*
 * Written here from its one caller, DomainObjectUtilities.IsDeviceProgrammable, which tests whether a
 * model's solution is a PowerPanelModelSolution: a power panel's model has the calculator's default panel solution
 * (as DeviceTemplateParametersFactory gives a power-panel template), any other model none (inferred).
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public static class ModelInfoSolutionExtensionMethods
    {
        extension(ModelInfo modelInfo)
        {
            /// <summary>
            /// The default power panel solution of a power panel's model; null for any other model.
            /// </summary>
            public PowerPanelModelSolution ModelSolution =>
                modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel()
                    ? PowerPanelCalculator.Instance.GetDefaultPowerPanelModelSolution(modelInfo.Id)
                    : null;
        }
    }
}
