/*
 * Represents an IR keypad model whose only stored field is its id, plus the list of device
 * controllable types it supports, loaded on demand. Fetch and CreateNew share the model-info
 * cache. Fetch queries by id when the cache misses and discards objects left without a valid id,
 * while CreateNew builds from a row the caller already read. The controllable-type list needs Id
 * to be set, so it should only be read on an object produced by one of those paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Derived InfoObject for Oblania Path IR Keypad Controllers
    /// </summary>
    public class IRKeypadInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Null until DeviceControllableTypeList is first read. After that it holds the loaded
        /// types for the life of the cached object.
        /// </summary>
        private List<DeviceControllableType> deviceControllableTypeList;
        /// <summary>
        /// List of  Device Controllable Types supported by IR Keypads.
        /// </summary>
        public ReadOnlyCollection<DeviceControllableType> DeviceControllableTypeList
        {
            get
            {
                // An empty result still leaves a non-null list, so a keypad with no rows is not
                // queried again.
                if (deviceControllableTypeList == null)
                {
                    deviceControllableTypeList = new List<DeviceControllableType>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_IRKeypadCtrlTypes", true))
                    {
                        provider.Add("@IRKeypadInfoId", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();

                        while (reader.Read())
                        {
                            // Each ControllableTypeId value is cast straight to the enum without a
                            // range check.
                            DeviceControllableType deviceControllableType = (DeviceControllableType)reader.GetNotNullUInt32("ControllableTypeId");
                            deviceControllableTypeList.Add(deviceControllableType);
                        }
                    }
                }
                // Callers get a read-only wrapper over the same list, so they cannot change the
                // cached values.
                return deviceControllableTypeList.AsReadOnly();
            }
        }

        #region Constructor
        /// <summary>
        /// Construct a IR Keypad object
        /// </summary>
        private IRKeypadInfo()
            : base(ModelInfoObjectType.IRKeypadInfo)
        {

        }
        #endregion

        /// <summary>
        /// Create New Info Object
        /// </summary>
        internal static IRKeypadInfo CreateNew(IBelridorDataReader reader)
        {
            IRKeypadInfo irKeypadInfo = (IRKeypadInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.IRKeypadInfo, reader.GetNotNullUInt32("IRKeypadInfoId"));

            if (irKeypadInfo == null)
            {
                irKeypadInfo = new IRKeypadInfo();
                irKeypadInfo.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(irKeypadInfo);
            }

            return irKeypadInfo;
        }

        /// <summary>
        /// Fetch IR Keypad Model Info
        /// </summary>
        public static IRKeypadInfo Fetch(uint id)
        {
            IRKeypadInfo irKeypadInfo = (IRKeypadInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.IRKeypadInfo, id);

            if (irKeypadInfo == null)
            {
                irKeypadInfo = new IRKeypadInfo();
                irKeypadInfo.DBFetch(id);
                // When there is no row for the id, the object has no valid id. It is then dropped,
                // null is returned, and nothing is cached for that id.
                if (!irKeypadInfo.HasValidId)
                {
                    irKeypadInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(irKeypadInfo);
                }
            }

            return irKeypadInfo;
        }

        /// <summary>
        /// Fetch the IR Keypad Model Info
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_IRKeypadInfo", true))
            {
                provider.Add("@InpIRKeypadInfoId", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// InitializeFromDatabase
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Only the id is taken from the row; the controllable types come from a separate query
            // when first needed.
            Id = reader.GetNotNullUInt32("IRKeypadInfoId");
        }
    }
}
