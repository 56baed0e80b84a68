/*
 * Builds an update request that writes high-end and low-end trims to a switch-leg controller's
 * tuning-setting endpoint.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class UpdateTuningSettingsRequest : SwitchLegControllerLeapCommandRequestBase
    {
        public UpdateTuningSettingsRequest(string switchLegControllerXid, ushort highEnd, ushort lowEnd) 
            : base(LeapCommuniqueType.UpdateRequest.ToString(), LeapEndPointProvider.SwitchLegControllerTuningSetting, switchLegControllerXid)
        {
            // The body itself is the tuning-settings object, with no Command. The ushort trims
            // widen to double, so 90 becomes 90.0.
            Body = new TuningSettingsRequestCommand()
            {
                TuningSettings = new TuningSettingsRequestCommandParameters()
                {
                    HighEndTrim = highEnd,
                    LowEndTrim = lowEnd
                }
            };
        }
    }

    public class TuningSettingsRequestCommand : LeapCommandRequestBody
    {
        public TuningSettingsRequestCommandParameters TuningSettings { get; set; }
    }


    /// <summary>
    /// Both trims are always sent. No check keeps the low end below the high end.
    /// </summary>
    public class TuningSettingsRequestCommandParameters
    {
        public double HighEndTrim { get; set; }

        public double LowEndTrim { get; set; }
    }
}
