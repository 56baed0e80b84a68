/*
 * Holds the single LED controller that belongs to one device. Fetch loads it from the database for
 * a saved owner, and SetNew or ReplaceNew build a fresh controller with the slot's default name
 * and the owner as parent. Fetched controllers pass through LedController's cache-aware loading,
 * so the slot shares the instance other code sees.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
    internal  class LedControllerSingleChild : DomainObjectSingleChildBase<LedController, DomainDeviceBase>
    {
        public LedControllerSingleChild(DomainDeviceBase parent, string defaultName)
            :base(parent, defaultName)
        {
        }

        public override void Fetch()
        {
            // A new owner has no saved rows, so no query runs and the slot is left as is.
            if (!this.Owner.IsNew)
            {
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_LedControllerInDevice"))
                {
                    db.Add("@InpParentDeviceID", this.Owner.Id);
                    db.Add("@InpParentDeviceType", (ushort)this.Owner.ObjectType);
                    IBelridorDataReader reader = db.ExecuteReader();
                    // List change events are turned off for the whole read loop and turned back on
                    // after it.
                    this.Owner.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        LedController ledController = LedController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Set(ledController);
                    }
                    this.Owner.SuppressListChangedEvent = false;
                }
            }
        }

        public LedController SetNew(LedControllerInfo ledControllerInfo)
        {
            LedController ledController = LedController.Create(this.DefaultName, ledControllerInfo, this.Owner);
            this.Set(ledController);
            return ledController;
        }

        public LedController ReplaceNew(LedControllerInfo ledControllerInfo)
        {
            LedController ledController = LedController.Create(this.DefaultName, ledControllerInfo, this.Owner);
            this.Replace(ledController);
            return ledController;
        }
    }
}
