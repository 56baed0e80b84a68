/*
 * Adds a device bucket to a device toolbox, passing the bucket type and an optional name. When the
 * bucket type is None, it falls back to the generic child-add path of AddNewChildCommand. Undo
 * deletes whichever child was created.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;

class AddNewDeviceBucketCommand : AddNewChildCommand
{
    private DeviceBucketType bucketType;

    internal AddNewDeviceBucketCommand(DomainObjectBase parent, ObjectType childObjectType, DeviceBucketType deviceBucketType)
        : base(parent, childObjectType)
    {
        bucketType = deviceBucketType;
    }

    internal AddNewDeviceBucketCommand(DomainObjectBase parent, ObjectType childObjectType, DeviceBucketType deviceBucketType, string name)
        : base(parent, childObjectType, name)
    {
        bucketType = deviceBucketType;
    }

    protected override void ExecuteDo()
    {
        // A bucket type other than None uses the DeviceToolbox overloads, with or without
        // ChildName, so the target must then be a DeviceToolbox.
        if (DeviceBucketType.None != bucketType && string.IsNullOrEmpty(ChildName))
        {
            this.child = ((DeviceToolbox)Target).AddNewChildInternal(ObjectType.DeviceBucket, bucketType);
        }
        else if (DeviceBucketType.None != bucketType && !string.IsNullOrEmpty(ChildName))
        {
            this.child = ((DeviceToolbox)Target).AddNewChildInternal(ObjectType.DeviceBucket, bucketType, ChildName);
        }
        else
        {
            base.ExecuteDo();
        }
    }

    protected override void UndoDo()
    {
        this.child.Delete();
    }

    protected override string GetName()
    {
        return "AddNewChildCommand";
    }
}
