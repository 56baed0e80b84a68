/*
 * Queries the clipboard context's Options dictionary, which is keyed both by paste types, holding
 * a boolean in-progress flag, and by area option types, holding the option object.
 */
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public static class PasteTypesExtensionMethods
    {
        public static bool IsInProgress(this PasteTypes pasteType)
        {
            return ClipboardContext.Instance.Options.ContainsKey(pasteType) && (bool)ClipboardContext.Instance.Options[pasteType];
        }

        public static bool IsSpecialAreaOptionSelected(this PasteTypes pasteType, PasteSpecialAreaOptionType pasteSpecialAreaOptionType)
        {
            // Defaults to true: it returns false only when the paste is in progress and the area
            // option is recorded with IsOptionSelected false. IsSpecialAreaOptionInProgress below
            // requires all three conditions instead.
            return pasteType.IsInProgress() == false || !ClipboardContext.Instance.Options.ContainsKey(pasteSpecialAreaOptionType) || ((Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialOption)ClipboardContext.Instance.Options[pasteSpecialAreaOptionType]).IsOptionSelected;
        }

        public static bool IsSpecialAreaOptionInProgress(this PasteTypes pasteType, PasteSpecialAreaOptionType pasteSpecialAreaOptionType)
        {
            return pasteType.IsInProgress() && ClipboardContext.Instance.Options.ContainsKey(pasteSpecialAreaOptionType) && ((Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialOption)ClipboardContext.Instance.Options[pasteSpecialAreaOptionType]).IsOptionSelected;
        }

        public static bool IsCanvasViewCopyPasteInProgress()
        {
            // Only key presence is tested here, so an entry recorded as false still counts as in
            // progress, unlike in IsInProgress.
            return ClipboardContext.Instance.Options.ContainsKey(PasteTypes.MixedChildObjects) || ClipboardContext.Instance.Options.ContainsKey(PasteTypes.AreaAndDevices);
        }

        public static bool IsCanvasOrClassicAreaPasteInProgress()
        {
            return IsInProgress(PasteTypes.Area) || IsInProgress(PasteTypes.AreaAndDevices) || IsInProgress(PasteTypes.Floor);
        }
    }
}
