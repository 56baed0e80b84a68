/*
 * Base class for component list replies, holding the continuation token.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public class ComponentResponseDtoBase
    {
        public string ContinuationToken { get; set; }
    }
}
