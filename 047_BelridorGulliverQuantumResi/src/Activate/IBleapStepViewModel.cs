/*
 * View-model contract for a BLE step, exposing its BLEActivateTask and the commands that move to
 * the next or previous step.
 */
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public interface IBleapStepViewModel
    {
        BLEActivateTask BLEActivateTask { get; }
        ICommand ProceedToNextStepCommand { get; }
        ICommand ProceedToPreviousStepCommand { get; }
    }
}
