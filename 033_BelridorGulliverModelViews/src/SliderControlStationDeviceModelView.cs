/*
 * Wraps a slider control station device and exposes its master slider as an ID and as a selection
 * index. Both values are read from and written to the domain object.
 */
using Belridor.Gulliver.ModelViews.ModelViews;

namespace Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.DomainObjects;

public class SliderControlStationDeviceModelView : ControlStationDeviceModelView
{
    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
        base.InitializeMyself(domainObject);
    }

    internal SliderControlStationDevice SliderControlStationDevice =>
        (SliderControlStationDevice)DomainObject;

    public uint MasterSliderID
    {
        get => SliderControlStationDevice.MasterSliderID;
        // No notification is raised here, unlike MasterSliderSelectedIndex.
        set => SliderControlStationDevice.MasterSliderID = value;
    }

    /// <summary>
    /// Gets or sets the Master slider.
    /// The MasterSliderSelectedIndex does not directly affect the model but only provides an interface to PC designer.
    /// It is based on the index set in the MasterSliderID setter
    /// </summary>
    public int MasterSliderSelectedIndex
    {
        get => SliderControlStationDevice.MasterSliderIndex;
        set
        {
            // Negative values such as -1 are dropped, and the stored index stays unchanged. The
            // cast to ushort wraps values above 65535 in the default unchecked context, so 70000
            // would be stored as 4464.
            if (value >= 0)
            {
                SliderControlStationDevice.MasterSliderIndex = (ushort)value;
                RaisePropertyChangedEvent("MasterSliderSelectedIndex");
            }
        }
    }
}
