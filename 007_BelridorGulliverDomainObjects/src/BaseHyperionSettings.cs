/*
 * Loads, creates and caches the shade-settings object, whose concrete type depends on its parent:
 * an Area parent gets AreaHyperionSettings and any other parent gets HyperionSettings. Fetch and
 * the reader-based entry point both go through FetchInternal. FetchInternal first turns away ids
 * queued in DeleteManager, then tries the cache. Only on a miss does it read the
 * sel_HyperionSettings row, pick the concrete type from its ParentObjectType byte and let
 * InitializeFromDatabase fill the object and add it to the cache. The abstract properties are the
 * contract that HyperionSettingsBase implements.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Abstract root, so callers can hold any settings object without knowing whether its parent is
    /// an Area; every setting property is abstract here and implemented by the generic subclass.
    /// </summary>
    public abstract class BaseHyperionSettings : ProjectDomainObjectBase, HyperionSettingProperties.IHyperionSettings,
        HyperionSettingProperties.IHyperionBehaviorSettingProperties,
        HyperionSettingProperties.IHyperionManualOverrideSettingProperties,
        HyperionSettingProperties.IHyperionNighttimeSettingProperties,
        HyperionSettingProperties.IHyperionWorkEnvironmentSettingProperties
    {
        /// <summary>
        /// Used on the load path, where FetchHyperionSettings builds an empty object and
        /// InitializeFromDatabase fills it; the object type is not passed to the base constructor
        /// here, so it is assigned directly.
        /// </summary>
        protected BaseHyperionSettings()
        {
            ObjectType = ObjectType.HyperionSettings;    
        }

        /// <summary>
        /// Used when new settings are created in code; the object type is handed to the base
        /// constructor instead.
        /// </summary>
        protected BaseHyperionSettings(string name, DomainControlBase belridorParent)
            : base(ObjectType.HyperionSettings, name, belridorParent)
        {
        }

        /// <summary>
        /// Fetches the hyperion setting using the id(HyperionSettingsID).
        /// GetCommand is used to get the data from the database. Since we do not fetch
        /// the concrete object type to invoke the static overridden fetch method, we
        /// cannot invoke GetCommand as its else implemented in each concrete type, in this base class.
        /// </summary>
        /// <param name="id">Id of Hyperion setting to be fetched.</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_HyperionSettings"))
            {
                provider.Add("@InpHyperionSettingsID", id);
                // Fills this existing instance from the row; if no row matches the id, Read
                // returns false and the object is left as it was.
                var reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Gets the Hyperion settings Id from reader.
        /// </summary>
        /// <param name="reader">Reader.</param>
        /// <returns></returns>
        internal static uint GetHyperionSettingsIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 yields a nullable value, so reading Value makes a null id column throw
            // InvalidOperationException rather than give zero.
            return reader.GetUInt32("HyperionSettingsID").Value;
        }

        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <returns></returns>
        internal static BaseHyperionSettings Create(string name, DomainControlBase belridorParent)
        {
            // Only an Area parent selects the area-specific type; every other parent, including
            // HyperionInfo, falls through to HyperionSettings.
            if (belridorParent is Area)
            {
                return AreaHyperionSettings.CreateSettings(name, (Area)belridorParent);
            }

            return HyperionSettings.CreateSettings(name, belridorParent);
        }

        /// <summary>
        /// Fetches Hyperion settings from cache using the reader or creates a new object.
        /// </summary>
        /// <param name="reader">Database reader</param>
        /// <returns>Instance of Hyperion settings</returns>
        internal static BaseHyperionSettings CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The caller must already have advanced the reader to a row; the id is read from it
            // first so the cache is checked before the row is used.
            return FetchInternal(GetHyperionSettingsIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public static BaseHyperionSettings Fetch(uint id)
        {
            // A null reader tells FetchInternal to run its own query.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Fetches the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private static BaseHyperionSettings FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id queued for deletion counts as absent even if it is still cached or stored.
            if (DeleteManager.IsContained(ObjectType.HyperionSettings, id))
            {
                return null;
            }

            //Use type cast since the Get method called is the static get method defined in cache, 
            //and the argument is based on the type, here it should be object type HyperionSettings.
            BaseHyperionSettings hyperionSettings = Cache.GetCache().Get(ObjectType.HyperionSettings, id) as BaseHyperionSettings;
            // Only a cache miss touches the database; a cached instance is returned as it is.
            if (hyperionSettings == null)
            {
                // If no reader was supplied, execute the query.
                if (reader == null)
                {
                    // Own-query path: the provider is disposed when this block ends, so the row is
                    // read to the end inside it.
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_HyperionSettings"))
                    {
                        provider.Add("@InpHyperionSettingsID", id);
                        reader = provider.ExecuteReader();
                        if (reader.Read())           
                        {

                            // The parent type byte picks the class, e.g. a row whose
                            // ParentObjectType is Area yields AreaHyperionSettings;
                            // InitializeFromDatabase then adds the new object to the cache, so the
                            // next Fetch of this id needs no query.
                            hyperionSettings = FetchHyperionSettings((ObjectType)reader.GetByte("ParentObjectType"));

                            hyperionSettings.InitializeFromDatabase(reader);


                        }
                    }
                }

                else
                {

                    // Caller-supplied reader: its row is already current, so no Read call is made
                    // here.
                    hyperionSettings = FetchHyperionSettings((ObjectType)reader.GetByte("ParentObjectType"));

                    hyperionSettings.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(hyperionSettings);

        }

        /// <summary>
        /// Mirrors Create: Area maps to the area-specific type, and any other value to
        /// HyperionSettings.
        /// </summary>
        private static BaseHyperionSettings FetchHyperionSettings(ObjectType objectType)
        {
            if (objectType == ObjectType.Area)
            {
                return new AreaHyperionSettings();
            }
            else
            {
                return new HyperionSettings();
            }
        }


        /// <summary>
        /// Sets parent information - object type and ID.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Only Area and HyperionInfo are accepted as parents; the parent id is wrapped
            // together with the matching Fetch delegate rather than fetched here.
            switch (parentObjectType)
            {
                case ObjectType.Area:
                    {
                        SetParent(
                            new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                                parentID, Area.Fetch)
                            );
                        break;
                    }
                case ObjectType.HyperionInfo:
                    {
                        SetParent(
                            new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                                parentID, HyperionInfo.Fetch)
                            );
                        break;
                    }
                default:
                    {
                        // Any other parent type throws, with a localized message naming that
                        // parent type.
                        throw new Exception(stringManager.GetExceptionString(I18NStringKey.BaseGroup_InvalidParent, new object[] { parentObjectType.ToString(), typeof(HyperionSettings).ToString() }));
                    }
            }
        }


        /// <summary>
        /// Implemented by HyperionSettingsBase, where getters read a sub-setting object and setters
        /// pass their property name to SetProperty.
        /// </summary>
        public abstract ushort? MinTimeBetweenShadeMovements { get; set; }
        public abstract byte? MaxShadeMovementsPerDay { get; set; }
        public abstract ushort? OverrideTime { get; set; }
        public abstract byte? OverrideIndividualShadeGroup { get; set; }
        public abstract ushort? HyperionStartTimeOfDay { get; set; }
        public abstract ushort? HyperionEndTimeOfDay { get; set; }
        public abstract short? OffsetStartTimeOfDay { get; set; }
        public abstract short? OffsetEndTimeOfDay { get; set; }
        public abstract HyperionEndBehaviourEnum? HyperionEndBehaviour { get; set; }
        public abstract double WorkSurfaceHeight { get; set; }
        public abstract double MaxSunlightPenetration { get; set; }
        public abstract double CivilTwilight { get; set; }


        public abstract HyperionBehavior? HyperionBehavior { get; set; }
    }
}
