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
        Enabled = 5,
        HideSimulationMode = 6,
        HideStyle = 7,
        Locked = 8,
        None = 9,
        Normal = 10,
        ReadOnly = 11,
        Shown = 12,
        Visible = 13,
        // members named by 047, written here; numbers not in the first commit
        Disabled = 14,
        Hidden = 15,
        Hide = 16,
        Inactive = 17,
        Invisible = 18,
        NotApplicable = 19,
        Preferences = 20,
        Show = 21
    }

    public enum ChildLayerStateOperation
    {
        And,
        Or,
    }
}
