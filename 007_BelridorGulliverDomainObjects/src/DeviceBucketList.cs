/*
 * Keeps the ordered device buckets of one toolbox and decides the names that new buckets get.
 * Fetch loads the toolbox's buckets through the cache-aware DeviceBucket factory. The AddNew and
 * InsertNew overloads create buckets with either an explicit name or a generated one. Generated
 * names come from GetNextObjectName using DefaultItemBaseName, which the constructor sets to a
 * localized default and the type-specific AddNew swaps briefly when its own default name is
 * already taken.
 */
namespace Belridor.Gulliver.DomainObjects
{
  using Belridor.Gulliver.Infrastructure;
  using Belridor.Gulliver.Infrastructure.DatabaseFramework;
  using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
  using Belridor.Gulliver.Infrastructure.I18N;
  using Belridor.PCDesigner.DatabaseAccessServices;
  using System;

  /// <summary>
  ///   Class for DeviceBucketList
  /// </summary>
  internal class DeviceBucketList : DomainObjectListBase<DeviceBucket, DeviceToolbox>
  {
    /// <summary>
    ///   Initializes a new instance of the <see cref="DeviceBucketList" /> class.
    /// </summary>
    /// <param name="parent">
    ///   The parent Device Bucket list
    /// </param>
    /// <param name="listName">
    ///   The list name
    /// </param>
    public DeviceBucketList(
      DeviceToolbox parent,
      string listName)
      : base(parent, listName)
    {
      // This localized general default is put back by AddNew(DeviceBucketType) after each
      // temporary change, so untyped AddNew and InsertNew keep basing their names on it.
      this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(
        I18NStringKey.StringID10226,
        I18NManager.CurrentUICulture);
    }

    /// <summary>
    /// Method to fetch all the DeviceBucket
    /// </summary>
    public override void Fetch()
    {
        // The owner is looked up again by id and reassigned after loading, so the list ends up
        // pointing at the instance DeviceToolbox.Fetch returns.
        uint devToolBoxId = OwnerOfTheList.Id;
        DeviceToolbox devToolBox = DeviceToolbox.Fetch(devToolBoxId);
        this.FetchDeviceBucketList(devToolBoxId);
        OwnerOfTheList = devToolBox; 
    }

    /// <summary>
    /// Method to fetch all the device buckets of the device toolbox
    /// </summary>
    /// <param name="parentDeviceToolboxId">parent Device ToolBox Id</param>
    private void FetchDeviceBucketList(uint parentDeviceToolboxId)
    {
      // A toolbox not yet saved has no rows to query, so nothing is loaded.
      if (!this.OwnerOfTheList.IsNew)
      {
        using (IDBProvider p = DataAccessManager.NewProjectProvider("sel_DevBucketsInDevToolbox"))
        {
          p.Add("@DeviceToolboxID", parentDeviceToolboxId);
          IBelridorDataReader reader = p.ExecuteReader();
                    this.OwnerOfTheList = DeviceToolbox.Fetch(parentDeviceToolboxId);
                    // The owner's list-changed events are suppressed while rows are added in bulk
                    // and switched back on after the loop, so listeners are not notified for each
                    // bucket.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
          

          while (reader.Read())
          {
            // Each row yields the cached bucket for its id or a newly loaded one, and the loop
            // adds whatever the factory returns.
            DeviceBucket db = DeviceBucket.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            
              this.Add(db);
          }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
      }
    }

    /// <summary>
    /// Is Name Already Exists or not
    /// </summary>
    /// <param name="DeviceBucketName">DeviceBucket Name</param>
    /// <returns>Returns true if DeviceBucket Name Already Exists in the list</returns>
    private bool IsNameAlreadyExits(string DeviceBucketName)
    {
      bool IsExists = false;
      foreach (DeviceBucket devicebucket in this)
      {
        // Case-insensitive comparison under the invariant culture, stopping at the first match: a
        // new name "Group A" matches an existing "group a".
        if (string.Compare(DeviceBucketName.ToString(), devicebucket.Name, true, I18NManager.InvariantCulture) == 0)
        {
          IsExists = true;
          break;
        }
      }

      return IsExists;
    }

    /// <summary>
    ///   Adds a new item at the end of the list
    /// </summary>
    /// <returns>
    ///   The new <see cref="DeviceBucket" /> object
    /// </returns>
    public override DeviceBucket AddNew()
    {
      // Untyped bucket named from the current DefaultItemBaseName through GetNextObjectName,
      // appended to the end.
      var devBucket = DeviceBucket.Create(
        this.GetNextObjectName( 3 ),
        this.OwnerOfTheList);
      this.Add( devBucket );
      return devBucket;
    }


        public DeviceBucket AddNew(DeviceBucketType deviceBucketType ,string name)
        {
            // The caller's name is used as given; this overload does not call IsNameAlreadyExits.
            DeviceBucket devBucket = DeviceBucket.Create(name,OwnerOfTheList,deviceBucketType);
            this.Add(devBucket);
            return devBucket;

        }

        public DeviceBucket AddNew(DeviceBucketType deviceBucketType)
        {
            //56855:[Engraving] User is able to add two device bucket of same name on same level.
            //Changing default name if there is  same named deviceBucket exists
            string deviceBucketName = string.Empty;
            // Each handled bucket type has its own localized default name.
            switch (deviceBucketType)
            {
                case DeviceBucketType.Personality:
                    deviceBucketName = BelridorI18NReader.GetReader().GetInstance().GetString(
                     I18NStringKey.StringID22633,
                     I18NManager.CurrentUICulture);
                    break;

                case DeviceBucketType.EngravingGenericDesignDevice:
                    deviceBucketName = BelridorI18NReader.GetReader().GetInstance().GetString(
                      I18NStringKey.StringID22912,
                      I18NManager.CurrentUICulture);
                    break;

                case DeviceBucketType.EngravingJunctionBox:
                    deviceBucketName = BelridorI18NReader.GetReader().GetInstance().GetString(
                      I18NStringKey.StringID26049,
                      I18NManager.CurrentUICulture);
                    break;

                default:
                    break;

            }
            DeviceBucket devBucket;

            // When the type's default name is already used, DefaultItemBaseName is set to that
            // name just long enough for GetNextObjectName to derive a new name from it. It is then
            // put back to the general default so later untyped adds are unaffected. Otherwise the
            // type's name is used directly.
            if (IsNameAlreadyExits(deviceBucketName))
            {
                DefaultItemBaseName = deviceBucketName;
                devBucket = DeviceBucket.Create(GetNextObjectName(3), OwnerOfTheList, deviceBucketType);
                DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(
                    I18NStringKey.StringID10226,
                    I18NManager.CurrentUICulture);
            }
            else
            {
                devBucket = DeviceBucket.Create(deviceBucketName, OwnerOfTheList, deviceBucketType);
            }            
            
            this.Add(devBucket);
            return devBucket;

        }


        /// <summary>
        /// Adds a new item at the index specified.
        /// </summary>
        /// <param name="index">
        /// Index at which to insert
        /// </param>
        /// <returns>
        ///   The new <see cref="DeviceBucket" /> object
        /// </returns>
        public override DeviceBucket InsertNew( int index )
    {
      // Like AddNew(), but the new bucket is placed at index instead of appended.
      var devBucket = DeviceBucket.Create(
        this.GetNextObjectName( 3 ),
        this.OwnerOfTheList);
      this.Insert( index, devBucket );
      return devBucket;
    }


        public override DeviceBucket AddNew(string name)
        {
            // Explicit name, no bucket type, appended to the end without a name check here.
            DeviceBucket devBucket = DeviceBucket.Create(name, OwnerOfTheList);
            this.Add(devBucket);
            return devBucket;
        }

        public override DeviceBucket InsertNew(int index, string name)
        {
            // Explicit name, no bucket type, inserted at index without a name check here.
            var devBucket = DeviceBucket.Create(name, OwnerOfTheList);
            this.Insert(index, devBucket);
            return devBucket;
        }
    }
}
