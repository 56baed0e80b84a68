/*
 * None is 0, then Basic is 1, Advanced is 2 and Starter is 3 by declaration order.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Describes ProcessorType property Negotiation.
    /// </summary>
    public enum ProcessorType
    {
        None=0,
        Basic,
        Advanced,
        Starter
    }
}
