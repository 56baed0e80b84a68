/*
 * Written for the build: devices and switch-leg fixture assignments declare this interface (the
 * products that a quote counts), but the first commit declares it nowhere and no caller reads through
 * it, so it carries no member.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>A product that a quote counts.</summary>
    public interface IQuotableProduct
    {
    }
}
