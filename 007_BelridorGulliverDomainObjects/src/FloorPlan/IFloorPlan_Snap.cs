/*
 * Layer visibility states and how child states combine into a parent state.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public enum LayerState
    {
        On,
        Off,
        Partial,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        ALL = 3,
        HideSimulationMode = 6,
        HideStyle = 7,
        None = 9,
        // members named by 047, written here; numbers not in the first commit
        NotApplicable = 19,
        Preferences = 20,
    }

    public enum ChildLayerStateOperation
    {
        And,
        Or,
    }
}
