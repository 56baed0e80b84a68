/*
 * Pairs a load controller's numeric ID with the switch-leg error code reported for it.
 */
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers.SwitchLegIdentify
{
    public class LoadControllerStatus
    {
        public uint LoadControllerId { get; set; }
        public SwitchLegControllerErrorCodeResponse ErrorCode { get; set; }
    }
}
