/*
 * Hands out a single ProductInfo per resolver. The object is created with the resolver, and every
 * ResolveProductInfo call returns that same object.
 */
#region USING_DIRECTIVES

using Belridor.Gulliver.InfoObjects.ReferenceInfo;

#endregion

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;

/// <summary>
/// Represents the SingletonProductInfoResolver class.
/// </summary>
public class SingletonProductInfoResolver : IProductInfoResolver
{
    /// <summary>
    /// Resolves the single product info instance.
    /// </summary>
    /// <returns></returns>
    public IProductInfo ResolveProductInfo()
    {
        return productInfo;
    }

    private readonly ProductInfo productInfo = new(); 
}
