/*
 * Holds one selectable floor from a loaded project file for the floor-mapping dropdown, carrying
 * its name, numeric ID, owning file and plan preview.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi;

/// <summary>
/// Info of Q project floor. Used for dropdown to choose the floors to be added from belridor designer file
/// </summary>
public class FloorDisplayInfo : INotifyPropertyChanged
{
    public string FloorName { get; private set; }
    public ProjectFileDisplayInfo ProjectFileDisplayInfo { get; private set; }
    public uint ID { get; private set; }
    public AsBuiltFloorPlanPreview FloorPlanPreview { get; private set; }

    /// <summary>
    /// All four values are set only here; the private setters keep them fixed after construction.
    /// </summary>
    public FloorDisplayInfo(ProjectFileDisplayInfo projectFileDisplayInfo, string floorName, uint id, AsBuiltFloorPlanPreview floorPlanPreview)
	{
        this.ProjectFileDisplayInfo = projectFileDisplayInfo;
        FloorName = floorName;
        ID = id;
        FloorPlanPreview = floorPlanPreview;
    }

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// CallerMemberName fills in the calling property's name when none is passed.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
