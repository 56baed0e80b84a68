/*
 * Written here from its one caller, the bill of materials (BillOfMaterialReport.EnclosureAndLoadItems adds each RGB emitter's model under the
 * Oblania cables category). Inferred: an emitter is an RGB zone when its load type is one of the RGB load types 029
 * declares, and its RGB model is the controller model of its fixtures, read as ELCDModelInfo reads it.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Emitter
    {
        private static readonly LoadType[] RGBLoadTypes =
        {
            LoadType.BELRIDOR_LOADTYPE_RGBW,
            LoadType.SWITCH_LEG_CONTROLLER_THREE_CHANNEL_RGB_TYPE,
            LoadType.PC_LoadTypeLumarisRGBLed,
            LoadType.AnalogOut3ChannelRgbService,
            LoadType.RgbService
        };

        public bool IsRGBZone => RGBLoadTypes.Contains(this.LoadType);

        public ModelInfo RGBModelInfo =>
            GetFixtureAssignments().Select(fa => fa.AssignedFixture.FixtureControllerModelInfo).FirstOrDefault(modelInfo => modelInfo != null);
    }
}
