/*
 * Abstraction over the encoder that turns an object into gzip-compressed Base64 JSON.
 */
namespace Belridor.Gulliver.CommonServices
{
    public interface ICompressionHelper
    {
        string GZipCompression<T>(T obj);
    }
}
