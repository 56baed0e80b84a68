/*
 * Decides whether the device needs its voltage transformer option, given the voltages the
 * project's selected location uses.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class EnclosureDevice
    {
        public ModelInfo GetTransformerModelIfRequired()
        {
            ModelInfo transformerModelInfo = null;
            // Joins the location's most common voltage and the alternate voltage into one flag
            // set.
            VoltageTypes voltageTypeSelected = Project.Fetch().SelectedLocationMostCommonVoltage | Project.Fetch().AlternateVoltage;

            // A transformer is returned only when the model shares no voltage flag with that set;
            // otherwise the result is null.
            if ((ModelInfo.VoltageTypes & voltageTypeSelected) == 0)
            {
                transformerModelInfo = ModelInfo.GetAvailableOptionModelInfo(AvailableOptionalModelType.ProcVTrans);
            }

            return transformerModelInfo;
        }
    }
}
