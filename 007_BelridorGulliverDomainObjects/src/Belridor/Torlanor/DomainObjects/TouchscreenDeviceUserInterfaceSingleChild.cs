/*
 * Manages the single touchscreen user interface child of a dynamic keypad. Fetch loads it from the
 * project database for an already saved keypad, and SetNew or ReplaceNew create a fresh one named
 * with the default name. All three hand the object to the base class through Set or Replace.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// TouchscreenDeviceUserInterface SingleChild
    /// </summary>
    internal class TouchscreenDeviceUserInterfaceSingleChild : DomainObjectSingleChildBase<TouchscreenDeviceUserInterface, DynamicKeypad>
    {
        public TouchscreenDeviceUserInterfaceSingleChild(DynamicKeypad parent, string defaultName) : base(parent, defaultName)
        {

        }

        public override void Fetch()
        {
            // A new keypad has no stored rows yet, so the query is skipped.
            if (!Owner.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TscrDeviceUiInCsd"))
                {
                    dbProvider.Add("@ControlStationDeviceID", new uint?(Owner.Id));
                    IBelridorDataReader dataReader = dbProvider.ExecuteReader();

                    // Owner list-changed events stay off while rows are applied and are switched
                    // back on after the loop.
                    Owner.SuppressListChangedEvent = true;
                    while (dataReader.Read())
                    {
                        // A cached instance for the same row is reused rather than duplicated.
                        TouchscreenDeviceUserInterface newObj = TouchscreenDeviceUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        Set(newObj);
                    }
                    Owner.SuppressListChangedEvent = false;
                }
            }
        }

        public TouchscreenDeviceUserInterface SetNew()
        { 
            TouchscreenDeviceUserInterface newItem = TouchscreenDeviceUserInterface.Create(DefaultName, Owner);
            Set(newItem);
            return newItem;
        }

        /// <summary>
        /// Same as SetNew, but stores through the base Replace instead of Set.
        /// </summary>
        public TouchscreenDeviceUserInterface ReplaceNew()
        {
            TouchscreenDeviceUserInterface newItem = TouchscreenDeviceUserInterface.Create(DefaultName, Owner);
            Replace(newItem);
            return newItem;
        }
    }
}
