/*
 * Operator side of an item, with NA = 0 as the default.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum OperatorSideType
    {
        NA = 0,
        Left = 1,
        Right = 2
    }
}
