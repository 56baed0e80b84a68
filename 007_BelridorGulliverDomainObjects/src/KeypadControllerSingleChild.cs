/*
 * Holds the single keypad controller owned by a device, and loads, creates or replaces it. Fetch
 * queries sel_KeypadControllerInDevice by the owner's id and type, and does so only for owners
 * already saved. Each row goes through the cache-aware factory into Set while the owner's
 * list-changed events are suppressed. SetNew and ReplaceNew both build a controller named
 * DefaultName from a KeypadControllerInfo, then hand it to Set or to Replace.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Single child class for the keypad controller
    /// </summary>
    internal class KeypadControllerSingleChild : DomainObjectSingleChildBase<KeypadController, DomainDeviceBase>
    {
        /// <summary>
        /// Initializes a new instance of the KeypadControllerSingleChild class.
        /// </summary>
        /// <param name="parent">Owner of the child</param>
        /// <param name="defaultName">default name for the domain object</param>
        public KeypadControllerSingleChild(DomainDeviceBase parent, string defaultName)
                : base(parent, defaultName)
        {
        }

        /// <summary>
        /// Internal method used to load Keypad controller from database
        /// </summary>
        public override void Fetch()
        {
            // A new owner has no rows in the database, so the child is left as it is.
            if (!this.Owner.IsNew)
            {
                using (IDBProvider dbProv = DataAccessManager.NewProjectProvider("sel_KeypadControllerInDevice"))
                {
                    dbProv.Add("@InpParentDeviceID", this.Owner.Id);
                    dbProv.Add("@InpParentDeviceType", (ushort)this.Owner.ObjectType);
                    IBelridorDataReader reader = dbProv.ExecuteReader();
                    this.Owner.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        KeypadController keypadController = KeypadController.CreateNewIfNotInCacheElseReturnCachedVersion(
                            reader);
                        // If the query returns several rows, Set is called once per row in query
                        // order.
                        this.Set(keypadController);
                    }

                    this.Owner.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Sets the child as new with the specified keypad controller info.
        /// This function will replace existing child if any.
        /// </summary>
        /// <param name="keypadControllerInfo">keypadControllerInfo</param>
        /// <returns>keypad controller</returns>
        public KeypadController SetNew(KeypadControllerInfo keypadControllerInfo)
        {
            // Create throws when keypadControllerInfo is null, before Set is reached, so the
            // existing child is left unchanged.
            KeypadController keypadController = KeypadController.Create(
                this.DefaultName, keypadControllerInfo, this.Owner);
            this.Set(keypadController);
            return keypadController;
        }

        /// <summary>
        /// Replace the child with a new child with the specified keypad controller info.
        /// </summary>
        /// <param name="keypadControllerInfo">keypadControllerInfo</param>
        /// <returns>keypad controller</returns>
        public KeypadController ReplaceNew(KeypadControllerInfo keypadControllerInfo)
        {
            KeypadController keypadController = KeypadController.Create(this.DefaultName, keypadControllerInfo, this.Owner);
            this.Replace(keypadController);
            return keypadController;
        }
    }
}
