/*
 * Loads a third-party device's HVAC properties from the project database and holds them as that
 * device's single child value. Fetch queries by the owning device's Id and stores each returned
 * row through Set, with the device's list-change events suppressed during the load. CloneInternal
 * copies the current value onto a target device's existing properties and wraps them in a new
 * holder bound to that device.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System;

    /// <summary>
    /// Represents a Third Party HVAC Properties as a single child of the Third Party Device. 
    /// This class handles fetching the Third Party HVAC Properties associated with a Third Party Device from the database and setting it as the Value(Object Owned By this class).
    /// </summary>
    internal class ThirdPartyHVACPropertiesSingleChild : DomainObjectSingleChildBase<ThirdPartyHVACProperties, ThirdPartyDevice>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ThirdPartyHVACPropertiesSingleChild"/> class.
        /// </summary>
        /// <param name="parent">Parent Entity in which Third Party HVAC properties is present</param>
        /// <param name="defaultName">default name</param>
        public ThirdPartyHVACPropertiesSingleChild(ThirdPartyDevice parent, string defaultName) : base(parent, defaultName)
        {
        }
        #endregion

        /// <summary>
        /// This methods gets the ThirdPartyHVACProperties corresponding to the ThirdParty Device parent giving it's Id.
        /// </summary>
        public override void Fetch()
        {
            // A device that has not been saved yet has no rows to read, so the query is skipped.
            if (!(Owner as ThirdPartyDevice).IsNew)
            {
                using (IDBProvider dBProvider = DataAccessManager.
                    NewProjectProvider("sel_ThirdPrtyHVACPropFrDevice"))
                {
                    // The owner's Id is the only filter, so rows are matched to the parent device.
                    dBProvider.Add("@InpParentID", new Nullable<uint>(Owner.Id));

                    IBelridorDataReader belridorDataReader = dBProvider.ExecuteReader();

                    (Owner as ThirdPartyDevice).SuppressListChangedEvent = true;
                    while (belridorDataReader.Read())
                    {
                        // A properties object already in the cache is reused rather than built
                        // again from the row.
                        ThirdPartyHVACProperties hvacProps = ThirdPartyHVACProperties.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
                        // Each row goes through Set, so with several rows the value comes from
                        // successive calls.
                        this.Set(hvacProps);
                    }
                    (Owner as ThirdPartyDevice).SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Clones the ThirdPartyHVACPropertiesSingleChild
        /// </summary>
        /// <param name="target">Parent Entity</param>
        /// <returns>Cloned object of ThirdPartyHVACPropertiesSingleChild</returns>
        internal ThirdPartyHVACPropertiesSingleChild CloneInternal(DomainObjectBase target)
        {
            ThirdPartyHVACPropertiesSingleChild retValue = null;
            // Any target that is not a ThirdPartyDevice leaves the result null.
            if (target is ThirdPartyDevice)
            {
                ThirdPartyDevice parent = (ThirdPartyDevice)target;
                //copies the value of the instance which is cloned to the target's properties
                this.Value.CopySingleChildProperty(parent.ThirdPartyHVACProperties);
                retValue = new ThirdPartyHVACPropertiesSingleChild(parent, "ThirdPartyHVACPropertiesSingleChild");
                // The new holder wraps the target's own properties object, not this instance's
                // Value.
                retValue.Set(parent.ThirdPartyHVACProperties);
            }

            return retValue;
        }
    }
}
