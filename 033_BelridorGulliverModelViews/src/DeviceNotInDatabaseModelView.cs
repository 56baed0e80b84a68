/*
 * Shows, read-only, a device that is known at runtime but has no database record; every value
 * comes from the DeviceNotInDatabase object given to the constructor. It always reports its
 * response state as Orphan.
 */
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Linq;

namespace Belridor.Gulliver.ModelViews;

public class DeviceNotInDatabaseModelView : ModelViewBase
{
    public string Name
    {
        get
        {
            return this.deviceNotInDataBase.Name;
        }
    }

    public uint DeviceSerialNumber
    {
        get
        {
            return (uint)deviceNotInDataBase.SerialNumber;
        }
    }

    public string NameWithoutAreaNumber
    {
        get
        {
            return this.deviceNotInDataBase.NameWithoutAreaNumber;
        }
    }

    public Enum DeviceClassType
    {
        get
        {
            // Only the upper 16 bits are compared, so a device class of 0x00120034 matches the
            // first DeviceClass value whose upper half is 0x0012. If nothing matches, the result
            // is the enum's default value.
            uint mask = 0xFFFF0000u;
            return Enum.GetValues(typeof(Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass)).Cast<Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass>().
                FirstOrDefault(deviceInfo => (int)((uint)deviceInfo & mask) == (this.deviceNotInDataBase.DeviceClass & (int)mask));
        }
    }

    public string Type
    {
        get
        {
            return this.deviceNotInDataBase.Type;
        }
    }
    
    public DeviceResponseStateEnum DeviceResponseState
    {
        get
        {
            return DeviceResponseStateEnum.Orphan;
        }
    }

    public string LinkNumberAndAddress
    {
        get
        {
            return this.deviceNotInDataBase.LinkNumberAndAddress;
        }
    }

    public DeviceNotInDatabaseModelView(DeviceNotInDatabase deviceNotInDatabase)
    {
        this.deviceNotInDataBase = deviceNotInDatabase;
    }

    private DeviceNotInDatabase deviceNotInDataBase;
}
