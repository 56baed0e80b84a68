namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// IProductInfoResolver.
    /// </summary>
    public interface IProductInfoResolver
    {
        /// <summary>
        /// Resolves IProductInfo.
        /// </summary>
        IProductInfo ResolveProductInfo();
    }
}
