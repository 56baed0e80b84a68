/*
 * Turns on data shipping for a processor asynchronously and yields whether it succeeded.
 */
using System.Threading.Tasks;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface will be used to enable data shipping on current processor
    /// </summary>
    public interface IDataShippingEnabler
    {
        Task<bool> EnableDataShipping(ProcessorModelView processorModelView);
    }
}
