/*
 * The steps of sending a design to the quotes tool, in the order SendQuoteManager runs them.
 */
namespace Belridor.Gulliver.QuantumResi.Quotes.QTT
{
    /// <summary>
    /// A step of sending a design to the quotes tool.
    /// </summary>
    public enum SendToQuotesToolStep
    {
        ReadyToPerform,
        PreparingBillOfMaterialData,
        CreatingDesignOptionRequest,
        UploadingData,
        CreatingQuote,
        UpdatingLocalDatabase
    }
}
