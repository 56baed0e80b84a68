/*
 * Shows a project's device toolbox as a collection of device-bucket views kept in step with the
 * toolbox's bucket list. New buckets are created on the domain object and their views are fetched
 * from that collection. Obsolete devices are removed one bucket at a time.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews;

public class DeviceToolboxModelView : DomainObjectModelViewBase, IParentModelViewType<ProjectModelView, Project>
{
    #region Properties

    DeviceBucketModelViewCollection deviceBucketModelViewCollection;

    Belridor.Gulliver.DomainObjects.DeviceToolbox DeviceToolbox
    {
        get { return (Belridor.Gulliver.DomainObjects.DeviceToolbox)base.DomainObject; }
    }

    public DesignAction ActionId
    {
        get { return DeviceToolbox.ActionId; }
    }

    public DeviceBucketModelViewCollection DeviceBucketModelViewCollection
    {
        get
        {
            // Built on first access around the toolbox's observable bucket list; later calls
            // return the same collection.
            if (deviceBucketModelViewCollection == null)
                deviceBucketModelViewCollection = new DeviceBucketModelViewCollection(DeviceToolbox.ObservableDeviceBuckets, this);

            return deviceBucketModelViewCollection;
        }
    }

    #endregion

    #region Methods

    public DeviceBucketModelView AddNewDeviceBucketModelView(DeviceBucketType deviceBucketType)
    {
        // The bucket is created on the domain object first, and then its view is fetched from the
        // collection that tracks the list.
        return this.DeviceBucketModelViewCollection.GetModelView(DeviceToolbox.AddNewDeviceBucket(deviceBucketType));
    }

    public DeviceBucketModelView AddNewDeviceBucketModelView()
    {
        return this.DeviceBucketModelViewCollection.GetModelView(DeviceToolbox.AddNewDeviceBucket());
    }

    public void DeleteObsoleteDevices()
    {
        foreach (var deviceBucketMV in this.DeviceBucketModelViewCollection)
        {
           // Each bucket view removes its own obsolete devices in turn.
           deviceBucketMV.DeleteObsoleteDevices();
        }
    }
    #endregion Methods
}
