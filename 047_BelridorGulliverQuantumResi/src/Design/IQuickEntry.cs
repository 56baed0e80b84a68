/*
 * A quick action that takes a typed value. It reports its QuickActionType, a maximum value and a
 * message, checks input with ValidateValue, and runs with ExecuteAction.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public interface IQuickEntry
    {
        QuickActionType QuickActionType { get; }

        uint MaxValue { get; }

        string Message { get; }

        /// <summary>
        /// Receives the same string form that ValidateValue takes, which is described there as
        /// hexadecimal.
        /// </summary>
        void ExecuteAction(string value);

        /// <summary>
        /// Method to validate the value and it should return the validation message.
        /// </summary>
        /// <param name="value">hex decimal value.</param>
        /// <returns>returns empty string when there is no validation errors, returns error message otherwise.</returns>
        string ValidateValue(string value);
    }
}
