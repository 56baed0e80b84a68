/*
 * Identify command for a switch-leg controller. The caller sets the command type, start or stop.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class SwitchLegIdentifyCommand : LeapCommand
    {
        public IdentifyParameters IdentifyParameters { get; set; }
    }
}
