/*
 * Layer visibility states and how child states combine into a parent state.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public enum LayerState
    {
        On,
        Off,
        Partial
    }

    public enum ChildLayerStateOperation
    {
        And,
        Or,
    }
}
