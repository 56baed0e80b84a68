using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    /// <summary>
    /// User action decision extensions.
    /// </summary>
    public static class UserActionDecisionExtensions
    {
        /// <summary>
        /// Gets the Option string value of the enumeration using the current UI
        /// Culture when given an enum value.
        /// </summary>
        /// <param name="option">Option from which the value is to be retrieved.</param>
        /// <returns>Option as a string. Translated wherever appropriate.</returns>
        public static string Option(this UserActionDecision option)
        {
            return BelridorEnum.GetValueString(option);
        }
    }
}
