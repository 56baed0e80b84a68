/*
 * Exposes the four speed settings of an inline fan controller's speed configuration to the screen.
 * Each property reads and writes straight through to the typed domain object. Nothing here checks
 * how the four speeds relate to one another or raises change notices; each setter just stores the
 * value.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews.BaseClasses;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Declared as the child of a ControlStationDeviceModelView whose domain object is a
/// ControlStationDevice.
/// </summary>
public class FanSpeedConfigurationModelView : TypedDomainObjectModelViewBase<FanSpeedConfiguration>, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>
{
    public InlineFanControllerSpeed LowSpeed
    {
        get
        {
            return base.TypedDomainObject.LowSpeed;
        }
        set
        {
            base.TypedDomainObject.LowSpeed = value;
        }
    }

    public InlineFanControllerSpeed MediumSpeed
    {
        get
        {
            return base.TypedDomainObject.MediumSpeed;
        }
        set
        {
            base.TypedDomainObject.MediumSpeed = value;
        }
    }

    public InlineFanControllerSpeed MediumHighSpeed
    {
        get
        {
            return base.TypedDomainObject.MediumHighSpeed;
        }
        set
        {
            base.TypedDomainObject.MediumHighSpeed = value;
        }
    }

    public InlineFanControllerSpeed HighSpeed
    {
        get
        {
            return base.TypedDomainObject.HighSpeed;
        }
        set
        {
            base.TypedDomainObject.HighSpeed = value;
        }
    }
}
