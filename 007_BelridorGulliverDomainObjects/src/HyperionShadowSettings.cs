/*
 * Holds the dark-override settings shared by a set of shade groups, and keeps that association in
 * step with the project database. The list of assigned shade groups is read from the database the
 * first time it is needed. Assigning or unassigning a shade group updates that list and marks both
 * sides dirty, and the settings delete themselves once the last shade group is removed. A static
 * constructor registers one set of default limits and ramp values for this type, read mostly from
 * HyperionDefaultsConfiguration, and Defaults returns that registered set. When written out, six
 * sunrise and sunset ramp values are added to the base properties.
 */
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class is a domain object implementation of HyperionShadowSettings with properties and methods
    /// that enable,disable and configure hyperion shadow settings override.
    /// </summary>
    public class HyperionShadowSettings : HyperionOverrideSettings
    {
        /// <summary>
        /// Runtime object for this Object
        /// </summary>
        HyperionShadowSettingsRuntimeDomainObject runtimeHyperionShadowSettings = null;

        /// <summary>
        /// Stays null until first read through AssignedShadeGroups; null means the list has not
        /// been loaded yet, not that it is empty.
        /// </summary>
        AssociationList<ShadeGroup, HyperionShadowSettings> assignedShadeGroups = null;

        /// <summary>
        /// Gets the runtime domain object.
        /// </summary>
        /// <value>
        /// The runtime domain object.
        /// </value>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // The runtime object is created on first access and then reused, so every caller
                // gets the same runtime object for this settings instance.
                if (runtimeHyperionShadowSettings == null)
                {
                    runtimeHyperionShadowSettings = new HyperionShadowSettingsRuntimeDomainObject(this);
                }
                return runtimeHyperionShadowSettings;
            }
        }

        /// <summary>
        /// The runtime runs this once, before the first instance is made or any static member such
        /// as Defaults is read, so the constants are registered before anything can ask for them.
        /// </summary>
        static HyperionShadowSettings()
        {
            SetHyperionOverrideConstants();
        }

        /// <summary>
        /// Constructs a HyperionShadowSettings
        /// </summary>
        /// <param name="name">name of hyperionshadowsettings</param>
        /// <param name="belridorParent">parent of hyperionshadowsettings</param>
        internal HyperionShadowSettings(string name, Domain belridorParent)
            : base(ObjectType.HyperionShadowSettings, name, belridorParent)
        {
        }

        /// <summary>
        /// Constructs an empty hyperionshadowsettings domainobject
        /// </summary>
        internal HyperionShadowSettings()
            : base(ObjectType.HyperionShadowSettings)
        {
        }

        /// <summary>
        /// Gets list of assigned ShadeGroup
        /// </summary>
        private AssociationList<ShadeGroup, HyperionShadowSettings> AssignedShadeGroups
        {
            get
            {

                // Loading waits until the list is first needed. A new object gets an empty list
                // without any database query.
                if (assignedShadeGroups == null)
                {
                    FetchAssignedShadeGroupsForThisHyperionShadowSettings();
                }

                return assignedShadeGroups;
            }
        }

        /// <summary>
        /// Gets all the assigned shadegroups (IObservableList).
        /// </summary>
        /// <remarks>It's a good idea to cache the list, </remarks>
        /// <example>var list = HyperionShadowSettings.ObservableAssignedShadeGroups;
        ///         list.CollectionChog = myHandler;
        ///         DoStuff(list);
        /// </example>
        /// <value>The observable list of all assigned shadegroups.</value>
        public BelridorObservableReadOnlyCollection<ShadeGroup> ObservableAssignedShadeGroups
        {
            get
            {
                // Going through AssignedShadeGroups means the first read of this property also
                // triggers the database load.
                return AssignedShadeGroups.GetObservableContents();
            }
        }

        /// <summary>
        /// Static method for Creating HyperionShadowSettings
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="belridorParent">parent</param>
        /// <returns>new domain object</returns>
        internal static HyperionShadowSettings Create(string name, Domain belridorParent)
        {
            return new HyperionShadowSettings(name, belridorParent);
        }

        /// <summary>
        /// Fetches the shade groups that are assigned to this hyperion shadow settings from the database.
        /// </summary>
        private void FetchAssignedShadeGroupsForThisHyperionShadowSettings()
        {
            // Remember the dirty state before loading, because adding loaded items through
            // LoadItemInternal may mark this object dirty; a clean state is restored at the end.
            bool isDirty = false;
            isDirty = this.IsDirty;

            // The field is set before the query runs, so LoadItemInternal, which reads
            // AssignedShadeGroups, finds a non-null list instead of starting another fetch.
            assignedShadeGroups = new AssociationList<ShadeGroup, HyperionShadowSettings>(this, "AssignedShadeGroups");

            // Objects that have not been saved yet have no rows to read, so they keep the empty
            // list.
            if (!IsNew)
            {
                using (IDBProvider handle = DataAccessManager.NewProjectProvider("sel_ShdGrpsInHypShdwSettings"))
                {
                    handle.Add("@HyperionShadowSettingsID", this.Id);
                    IBelridorDataReader reader = handle.ExecuteReader();
                    while (reader.Read())
                    {
                        // A cached ShadeGroup is reused when one exists; null results are skipped.
                        ShadeGroup assignedShadeGroup = ShadeGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (assignedShadeGroup != null)
                        {
                            // Each shade group's own dirty flag is saved first and restored
                            // afterwards, so just loading the association does not make a clean
                            // group look changed.
                            bool isAssignedShadeGroupDirty = assignedShadeGroup.IsDirty;
                            LoadItemInternal(assignedShadeGroup);

                            if (isAssignedShadeGroupDirty == false)
                            {
                                assignedShadeGroup.MarkClean();
                            }
                        }
                    }
                }

            }

            // This only restores a clean state; an object that was already dirty before the load
            // stays dirty.
            if (!isDirty)
                MarkClean();
        }

        /// <summary>
        /// Assigns the given childtoAssociate as a child
        /// </summary>
        /// <param name="child">child object</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // Both this object and the shade group are marked dirty, so the assignment is saved
            // from either side. Any other child type goes to the base class.
            if (child.ObjectType == ObjectType.ShadeGroup)
            {
                LoggerExtensions.LogDebug(ProgrammingCorruptionsHelper.Log,
                    "Assigning the Hyperion Shadow settings to Shade group. \r\n HyperionShadowSettings ID: {HyperionShadowSettingsId} \r\nShadeGroup ID : {ShadeGroupId} \r\n",
                    Id, child.Id);
                AssignedShadeGroups.AddItem((ShadeGroup)child);
                RaisePropertyChangeAndMarkDirty("AssignedShadeGroups");
                child.RaisePropertyChangeAndMarkDirty("ShadowSettings");
            }
            else
            {
                base.AssignItemInternal(child);
            }
        }

        /// <summary>
        /// Unassigns the child.
        /// </summary>
        /// <param name="child">The child.</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.ShadeGroup)
            {
                //There are some out-of-order deletes happening where the hyperion shade setting references are not removed completely
                //before hyperion settings object is deleted.
                //Hence adding log statements to clearify when is hyperion setting trying to be deleted and what is the actual status of 
                //hyperion setting and how is it being referenced.
                LoggerExtensions.LogDebug(ProgrammingCorruptionsHelper.Log,
                    "Unassigning the Hyperion Shadow settings. \r\n HyperionShadowSettings ID: {HyperionShadowSettingsId} \r\nShadeGroup ID : {ShadeGroupId} \r\n",
                    Id, child.Id);
                AssignedShadeGroups.RemoveItem((ShadeGroup)child);

                // Removing the last shade group deletes this settings object, so an instance lives
                // only while at least one shade group uses it. For example, unassigning one of two
                // groups keeps the settings; unassigning the remaining group deletes them.
                if (AssignedShadeGroups.GetContents().Count == 0)
                    Delete();
            }
            else
            {
                base.UnassignItemInternal(child);
            }
        }

        /// <summary>
        /// Add the given item to the inmemory cache based on its type
        /// </summary>
        /// <param name="itemToAssign">item to be added to inmemory</param>
        internal override void LoadItemInternal(DomainObjectBase itemToAssign)
        {
            // This is the load path used by FetchAssignedShadeGroupsForThisHyperionShadowSettings.
            // Unlike AssignItemInternal, it raises no property change itself. Any type other than
            // ShadeGroup throws.
            if (itemToAssign.ObjectType == ObjectType.ShadeGroup)
            {
                AssignedShadeGroups.LoadItem(itemToAssign as ShadeGroup);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.row400, new object[]
                {
                    typeof (HyperionOverrideSettings).ToString()
                });
            }
        }

        /// <summary>
        /// Gets the assigned shade groups.
        /// </summary>
        /// <returns>ReadOnlyCollection of all the shade groups that are assigned to this hyperion shadow settings</returns>
        public ReadOnlyCollection<ShadeGroup> GetAssignedShadeGroups()
        {
            // Reading this also triggers the lazy database load on first use.
            return AssignedShadeGroups.GetContents();
        }

        #region Default values
        /// <summary>
        /// Gets the hyperion override constants registered for the hyperion shadow settings.
        /// </summary>
        /// <value>
        /// The registered hyperion override constants.
        /// </value>
        public static HyperionOverrideConstants Defaults
        {
            get
            {
                // Reading this static property first runs the static constructor, so the lookup
                // finds the constants registered there.
                return HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HyperionShadowSettings));
            }
        }

        /// <summary>
        /// Sets the hyperion override constants.
        /// </summary>
        internal static void SetHyperionOverrideConstants()
        {
            // The null check means registration happens once per type, even if this method is
            // called again.
            if (HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HyperionShadowSettings)) == null)
            {
                HyperionOverrideConstants hyperionOverrideConstants = new HyperionOverrideConstants();
                // SunnyTimeOut is fixed at 10. The delay, hysteresis, default threshold, visor
                // position and both ramp sets come from HyperionDefaultsConfiguration.
                hyperionOverrideConstants.SunnyTimeOut = 10;
                hyperionOverrideConstants.DefaultTimeUntilOverride = HyperionDefaultsConfiguration.Instance.DarkOverrideDelay;
                hyperionOverrideConstants.DefaultHysteresis = HyperionDefaultsConfiguration.Instance.DarkOverrideHysteresis;
                hyperionOverrideConstants.HysteresisType = HysteresisType.Positive;

                // The default threshold level is chosen by matching the configured default light
                // level against the named levels. If it equals the common-area value the result is
                // Partially; if it equals the office-walkway value the result is Mostly; any other
                // value gives Completely.
                if (HyperionDefaultsConfiguration.Instance.DarkOverrideDefaultThreshold == HyperionDefaultsConfiguration.Instance.DarkOverrideForCommonArea)
                {
                    hyperionOverrideConstants.DefaultLightLevelThreshold = LightLevelThreshold.Partially;
                }
                else if (HyperionDefaultsConfiguration.Instance.DarkOverrideDefaultThreshold == HyperionDefaultsConfiguration.Instance.DarkOverrideForOfficeWalkway)
                {
                    hyperionOverrideConstants.DefaultLightLevelThreshold = LightLevelThreshold.Mostly;
                }
                else
                {
                    hyperionOverrideConstants.DefaultLightLevelThreshold = LightLevelThreshold.Completely;
                }
                // These are fixed ranges: time until override 1 to 360, hysteresis 10 to 10000,
                // light level threshold 0 to 120000, and visor position 0 to 100.
                hyperionOverrideConstants.MinimumValueForTimeUntilOverride = 1;
                hyperionOverrideConstants.MaximumValueForTimeUntilOverride = 360;
                hyperionOverrideConstants.MinimumValueForHysteresis = 10;
                hyperionOverrideConstants.MaximumValueForHysteresis = 10000;
                hyperionOverrideConstants.MinimumValueForLightLevelThreshold = 0u;
                hyperionOverrideConstants.MaximumValueForLightLevelThreshold = 120000u;
                hyperionOverrideConstants.MinimumValueForVisorPosition = 0;
                hyperionOverrideConstants.MaximumValueForVisorPosition = 100;
                hyperionOverrideConstants.PartiallyDefaultLightLevel = HyperionDefaultsConfiguration.Instance.DarkOverrideForCommonArea;
                hyperionOverrideConstants.MostlyDefaultLightLevel = HyperionDefaultsConfiguration.Instance.DarkOverrideForOfficeWalkway;
                hyperionOverrideConstants.CompletelyDefaultLightLevel = HyperionDefaultsConfiguration.Instance.DarkOverrideForOfficeAreaNearWindow;
                hyperionOverrideConstants.CompletelyLightLevel = "CompletelyCloudyLightLevel";
                hyperionOverrideConstants.MostlyLightLevel = "MostlyCloudyLightLevel";
                hyperionOverrideConstants.PartiallyLightLevel = "PartiallyCloudyLightLevel";
                hyperionOverrideConstants.DefaultVisorPosition = HyperionDefaultsConfiguration.Instance.DarkOverridePosition;

                // The default and conservative ramps each take six values in the same order:
                // sunrise ramp start, sunrise low-angle cut-off and sunrise ramp end, then the
                // same three for sunset.
                hyperionOverrideConstants.DefaultRampSlopeParameter = new RampSlopeParameters(
                HyperionDefaultsConfiguration.Instance.DarkOverrideDefaultSunriseRampStart,
                HyperionDefaultsConfiguration.Instance.DarkOverrideDefaultSunriseLowAngleCutOff,
                HyperionDefaultsConfiguration.Instance.DarkOverrideDefaultSunriseRampEnd,
                HyperionDefaultsConfiguration.Instance.DarkOverrideDefaultSunsetRampStart,
                HyperionDefaultsConfiguration.Instance.DarkOverrideDefaultSunsetLowAngleCutOff,
                HyperionDefaultsConfiguration.Instance.DarkOverrideDefaultSunsetRampEnd
                );

                hyperionOverrideConstants.ConservativeRampSlopeParameter = new RampSlopeParameters(
                HyperionDefaultsConfiguration.Instance.DarkOverrideConservativeSunriseRampStart,
                HyperionDefaultsConfiguration.Instance.DarkOverrideConservativeSunriseLowAngleCutOff,
                HyperionDefaultsConfiguration.Instance.DarkOverrideConservativeSunriseRampEnd,
                HyperionDefaultsConfiguration.Instance.DarkOverrideConservativeSunsetRampStart,
                HyperionDefaultsConfiguration.Instance.DarkOverrideConservativeSunsetLowAngleCutOff,
                HyperionDefaultsConfiguration.Instance.DarkOverrideConservativeSunsetRampEnd
                );

                // The constants are registered under this type, so Defaults and any later call
                // find this one instance.
                HyperionOverrideConstants.RegisterHyperionOverrideConstants(typeof(HyperionShadowSettings), hyperionOverrideConstants);
            }
        }

        /// <summary>
        /// Following sunrise/sunset angle properties are not supported in Cloud designer yet. Since the project file
        /// contains the default value from C3 when these properties were available, that's required to send while creating
        /// CB configuration pkgs until CB UI supports it.
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteSpecificProperties(IWriter writer)
        {
            // The six values are read through the base class getters and written under these fixed
            // keys, in this order, after whatever the base writes.
            writer.Write("SunriseDarkRampStart", GetSunriseDarkRampStart());
            writer.Write("SunriseDarkLowAngleCutOff", GetSunriseDarkLowAngleCutOff());
            writer.Write("SunriseDarkRampEnd", GetSunriseDarkRampEnd());
            writer.Write("SunsetDarkRampStart", GetSunsetDarkRampStart());
            writer.Write("SunsetDarkLowAngleCutOff", GetSunsetDarkLowAngleCutOff());
            writer.Write("SunsetDarkRampEnd", GetSunsetDarkRampEnd());
        }
        #endregion
    }
}
