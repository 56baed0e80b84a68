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
        Active = 4,
        HideSimulationMode = 6,
        HideStyle = 7,
        Locked = 8,
        None = 9,
        ReadOnly = 11,
        // members named by 047, written here; numbers not in the first commit
        Inactive = 17,
        NotApplicable = 19,
        Preferences = 20,
    }

    public enum ChildLayerStateOperation
    {
        And,
        Or,
    }
}
