/*
 * Describes a group of programmable devices in an area: whether the group itself is programmable,
 * its programmable devices and whether it has any.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides the programmable group functionality.
    /// </summary>
    public interface IProgrammableGroup
    {
        bool IsProgrammableDevice { get; }

        ObservableCollection<DomainObjectModelViewBase> ProgrammableDeviceModelViewCollection { get; }

        bool HasProgrammableDevices { get; }

        AreaModelView AreaModelView { get; }
    }
}
