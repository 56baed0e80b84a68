/*
 * Builds the text that describes what an LED logic setting does, from a three-value multi-binding.
 * values[0] must be a LedLogic; values[1] and values[2] are optional booleans for programming mode
 * and the dim question. The LED logic type and both flags go to
 * ProgrammingModel.FormatLedLogicDescription, which produces the text. The values array must hold
 * at least three entries, since indexes 1 and 2 are always read once a LedLogic is present.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    /// <summary>
    /// Converter to get LED Logic Description string
    /// </summary>
    public class LedLogicDescriptionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns a text string describing what the LED Logic is doing
        /// </summary>
        /// <param name="values">Three values. 1) LedLogic. 2) Boolean saying whether or not preset is in Ledlogic prog mode. 3) Boolean asking if LED is on for dim.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>String describing LED logic.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-LedLogic value, including DependencyProperty.UnsetValue, leaves the
            // description empty.
            LedLogic ledLogicModelView = values[0] as LedLogic;
            string ledLogicDescription = string.Empty;

            if (ledLogicModelView != null)
            {
                bool IsLedProgrammModeOn = false;
                bool AskIfLedOnForDim = false;
                
                // Anything that is not a boxed bool, such as UnsetValue or null, leaves the flag
                // at false rather than failing.
                if (values[1] is bool)
                {
                    // programming mode is on when this is true.  you are seeing the description for button programing.  the LH description is the ﬁnal status of the button LEDs.
                    IsLedProgrammModeOn = (bool) values[1]; 
                }

                if (values[2] is bool)
                {
                    // Ask if Led On for dim.
                    AskIfLedOnForDim = (bool)values[2];
                }

                // get ledLogicDescription for given system params.
                ledLogicDescription = ProgrammingModel.FormatLedLogicDescription(ledLogicModelView.LedLogicType, IsLedProgrammModeOn, AskIfLedOnForDim);
            }

            // Returns an empty string when there is no LedLogic and the formatted text otherwise.
            return ledLogicDescription;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; converting back throws.
            throw new NotImplementedException();
        }
    }
}
