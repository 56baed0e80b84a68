/*
 * Exports a motor switch leg controller through SwitchLegControllerData alone, adding no members
 * of its own.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class MotorSwitchLegControllerData : SwitchLegControllerData
    {
        public MotorSwitchLegControllerData(IDomainObject motorSwitchLegController) : base(motorSwitchLegController)
        {
        }
    }
}
