/*
 * Declared nowhere in the first commit; written from their caller, AreaModelView's lists
 * (AreaModelView.17.cs): the model views of the risers, repeaters, passwords, single-switch-leg
 * devices, 0-10V and 1-10V modules, canvas design items, the area lock and the interfaces of an
 * area. The lists only select and cast them, so they carry no members of their own beyond their
 * place in the model view hierarchy that the lists' sources imply.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>Taken from an area's system modules.</summary>
    public abstract class InterfaceModelViewBase : DeviceModelViewBase
    {
    }

    /// <summary>One riser of a graphical area.</summary>
    public class RiserModelView : DomainObjectModelViewBase
    {
    }

    /// <summary>Taken from an area's associated device groups.</summary>
    public class RepeaterModelView : DeviceGroupModelViewBase
    {
    }

    /// <summary>One password associated with an area.</summary>
    public class PasswordModelView : DomainObjectModelViewBase
    {
    }

    /// <summary>A commandable control station device of a fixture switch leg.</summary>
    public class SingleSwitchLegDeviceModelView : ControlStationDeviceModelView
    {
    }

    /// <summary>A zone whose domain object is a 0-10V module.</summary>
    public class DimmableFixtureModuleModelView : ZoneModelView
    {
    }

    /// <summary>A zone whose domain object is a 1-10V module.</summary>
    public class FluorescentDimmingModuleModelView : ZoneModelView
    {
    }

    /// <summary>A design item placed on a graphical area's canvas.</summary>
    public class CanvasDesignItemModelView : DomainObjectModelViewBase
    {
    }

    /// <summary>The lock associated with an area.</summary>
    public class AreaFXNLockModelView : DomainObjectModelViewBase
    {
    }
}
