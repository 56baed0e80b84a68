using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// The valid operand values for MotorZoneOperand event.
    /// </summary>
    public enum MotorZoneOperandValue
    {
        /// <summary>
        /// Raise command
        /// </summary>
        [I18NInformation(I18NLabels.RaiseMotorZone)]
        Raise = 65279,

        /// <summary>
        /// Stop Command
        /// </summary>
        [I18NInformation(I18NLabels.AllShadeStateStop)]
        Stop = 65283,

        /// <summary>
        /// Lower command
        /// </summary>
        [I18NInformation(I18NLabels.LowerMotorZone)]
        Lower = 0,
        // members named by 007, written here; numbers not in the first commit
        On = 65284,
        Off = 65285,
        Jog = 65286
    }
}
