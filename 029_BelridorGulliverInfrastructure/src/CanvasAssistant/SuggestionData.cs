/*
 * Holds one suggestion's weight and source type as read-only fields, so a changed weight needs a
 * new instance, which is what the providers create when they merge repeats.
 */
namespace Belridor.Gulliver.Infrastructure.CanvasAssistant
{
    //Generic suggestion data type for use in Dictionary.
    //We may further improve this class if suggestion will have additonal attributes in future.
    public class SuggestionData
    {
        public readonly uint Weight; //Importance of the suggestion based on the source
        public readonly SuggestionType SuggestionType; //Suggestion source type
        public SuggestionData(uint weight, SuggestionType suggestionType)
        {
            Weight = weight;
            SuggestionType = suggestionType;
        }
    }
}
