/*
 * Manages the single SensorSettings child of a project, area or device owner. Fetch loads it from
 * the database for saved owners, and SetNew creates and attaches a fresh instance.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.DatabaseFramework;
    using PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Class to hold private member Sensor Settings and exposes methods to add it to it's owner.
    /// </summary>
    internal class SensorSettingsSingleChild : DomainObjectSingleChildBase<SensorSettings, ProjectDomainObjectBase>
    {
        #region Constructor

        /// <summary>
        /// Creates the holder for the sensor settings of the given owner.
        /// </summary>
        /// <param name="parent">Owner of the sensor settings</param>
        /// <param name="defaultName">Default name for new sensor settings</param>
        public SensorSettingsSingleChild(ProjectDomainObjectBase parent, string defaultName)
            : base(parent, defaultName)
        {
        }
        #endregion Constructor

        #region Fetch Method

        /// <summary>
        /// Fetches Motion Sensor Settings
        /// </summary>
        public override void Fetch()
        {
            // If the Object is not new then Fetch the Data from the Database
            // as the Objects would have already been initialized while creating the Project and Saving it.
            if (!Owner.IsNew)
            {
                // List-change events on the owner are muted while the child is loaded and restored
                // to their earlier state afterwards, so loading does not look like an edit.
                bool saveSuppressEventFlag = Owner.SuppressListChangedEvent;
                Owner.SuppressListChangedEvent = true;
                try
                {
                    // The query is filtered by the owner's id only; the owner's object type is not
                    // passed.
                    using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_SensorSettingsWithParentID"))
                    {
                        db.Add("@ParentID", new uint?(Owner.Id));
                        IBelridorDataReader reader = db.ExecuteReader();

                        Owner.SuppressListChangedEvent = true;
                        // Only the first returned row is used; a cached instance for that id is reused
                        // rather than rebuilt from the row.
                        if (reader.Read())
                        {
                            SensorSettings objMotionSensSetting = SensorSettings.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            // When no row exists, nothing is set and the owner keeps no settings
                            // child.
                            Set(objMotionSensSetting);
                        }
                    }
                }
                finally
                {
                    Owner.SuppressListChangedEvent = saveSuppressEventFlag;
                }
            }
        }

        #endregion Fetch Method

        #region SetNew Method

        /// <summary>
        /// Sets (adds) new Motionsensor settings for the parent.
        /// </summary>
        public SensorSettings SetNew()
        {
            // Uses the default name given to the constructor.
            return this.SetNew(this.DefaultName);
        }

        /// <summary>
        /// Sets (adds) new Motionsensor settings with the given name for the parent.
        /// </summary>
        public SensorSettings SetNew(string name)
        {
            // Create only builds the object with the owner as parent; Set is what attaches it as
            // this holder's child.
            SensorSettings objSensorSettings = SensorSettings.Create(name, Owner);
            this.Set(objSensorSettings);
            return objSensorSettings;
        }

        #endregion SetNew Method
    }
}
