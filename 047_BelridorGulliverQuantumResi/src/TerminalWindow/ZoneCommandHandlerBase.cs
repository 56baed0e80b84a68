/*
 * Gives zone command handlers two helpers. One builds a bare request that carries only the
 * command's CommuniqueType and a URL. The other turns a level's selection into a decimal.
 */
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    internal abstract class ZoneCommandHandlerBase : TerminalWindowCommandHandlerBase
    {
        protected object RequestMessageForGetRequests(string url)
        {
            object request = new
            {
                CommuniqueType = SelectedTerminalWindowCommand.CommuniqueType,
                Header = new
                {
                    Url = url,
                },
            };

            return request;
        }

        /// <summary>
        /// Selection text that parses as a decimal, such as "0.31", comes back as 0.31m. Empty text
        /// gives null, and null stays null. Any other object, such as an enum member with
        /// non-numeric text, is returned unchanged.
        /// </summary>
        protected object GetDecimalValueFromSelectedLevel(SelectionLevel targetedLevel)
        {
            var selectedLevelObject = CommandPropertiesWithLevelDictionary[targetedLevel].SelectedItem;

            if (selectedLevelObject != null)
            {

                if (!decimal.TryParse(CommandPropertiesWithLevelDictionary[targetedLevel].SelectedItem.ToString(), out decimal valueSelectedInControl))
                {
                    if (string.IsNullOrEmpty(selectedLevelObject.ToString()))
                    {
                        selectedLevelObject = null;
                    }
                }
                else
                {
                    selectedLevelObject = valueSelectedInControl;
                }
            }

            return selectedLevelObject;
        }
    }
}
