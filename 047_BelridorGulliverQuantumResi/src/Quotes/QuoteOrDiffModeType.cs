/*
 * Which quote view a Quote menu item opens: a revision of an existing quote, a change order, an
 * update of the quotes, or the material difference.
 */
namespace Belridor.Gulliver.QuantumResi.Quotes
{
    /// <summary>
    /// Which quote view a Quote menu item opens.
    /// </summary>
    public enum QuoteOrDiffModeType
    {
        ExistingQuoteRevisionView,
        GenerateChangeOrderView,
        UpdateQuoteView,
        DiffView
    }
}
