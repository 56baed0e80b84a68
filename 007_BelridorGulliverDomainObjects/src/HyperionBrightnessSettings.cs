/*
 * Brightness-override settings for a domain: a set of override parameters that one or more shade
 * groups share, plus the registered defaults for this type. The static constructor registers those
 * defaults once per process. It fills fixed ranges and reads delays, hysteresis, light levels and
 * visor position from the Hyperion defaults configuration. The shade-group side of the association
 * is loaded from the project database the first time it is read, without changing the dirty state
 * of this object or of the shade groups it loads. Assigning a shade group marks both ends dirty,
 * and removing the last shade group deletes the settings object.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using Configuration = Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    public class HyperionBrightnessSettings : HyperionOverrideSettings
    {
        #region Member variables

        #region Association
        /// <summary>
        /// Null until first read through AssignedShadeGroups, which loads it from the database.
        /// </summary>
        private AssociationList<ShadeGroup, HyperionBrightnessSettings> assignedShadeGroups;

        /// <summary>
        /// Always null, so this type supplies no runtime domain object.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                return null;
            }
        }

        #endregion

        #endregion

        #region Static constructor
        /// <summary>
        /// Runs before the first use of the type, so Defaults already has registered values when
        /// any instance or static member is used.
        /// </summary>
        static HyperionBrightnessSettings()
        {
            SetHyperionOverrideConstants();
        } 
        #endregion

        /// <summary>
        /// Initializes a new instance of the HyperionBrightnessSettings class.
        /// </summary>
        /// <param name="name"></param>
        internal HyperionBrightnessSettings(string name, Domain belridorParent)
            : base(ObjectType.HyperionBrightnessSettings, name, belridorParent)
        {
        }

        internal HyperionBrightnessSettings()
            : base(ObjectType.HyperionBrightnessSettings)
        {
        
        }

        #region Association
                
        private AssociationList<ShadeGroup, HyperionBrightnessSettings> AssignedShadeGroups
        {
            get
            {
                // Lazy load: the first read queries the database, and every later read returns the
                // same list.
                if (assignedShadeGroups == null)
                {
                    FetchAssignedShadeGroupsForThisHyperionBrightnessSettings();
                }
                return (assignedShadeGroups);
            }
        }

        public BelridorObservableReadOnlyCollection<ShadeGroup> ObservableAssignedShadeGroups
        {
            get
            {
                return AssignedShadeGroups.GetObservableContents();
            }
        }

        #endregion

        #region CreateInternal methods

        internal static HyperionBrightnessSettings Create(string name, Domain belridorParent)
        {            
            return new HyperionBrightnessSettings(name, belridorParent);
        }        
        #endregion

        #region Fetch methods

        private void FetchAssignedShadeGroupsForThisHyperionBrightnessSettings()
        {
            // The dirty flag is captured before the list is built, so loading existing shade
            // groups does not leave this object looking changed. MarkClean runs only if the object
            // was clean beforehand.
            bool isDirty = false;
            isDirty = IsDirty;

            // The field is set before any item is loaded, because LoadItemInternal reads
            // AssignedShadeGroups and would otherwise start this fetch again.
            assignedShadeGroups = new AssociationList<ShadeGroup, HyperionBrightnessSettings>(this, "AssignedShadeGroups");
            // A new, unsaved object has no stored rows, so its list starts empty.
            if (!IsNew)
            {
                using (IDBProvider helper = DataAccessManager.NewProjectProvider("sel_ShdGrpsInHypBrgtSettings"))
                {
                    helper.Add("@HyperionBrightSettingsID", Id);

                    IBelridorDataReader reader = helper.ExecuteReader();
                    while (reader.Read())
                    {
                        ShadeGroup shadeGroup = ShadeGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Rows for which the factory returns null are skipped.
                        if (shadeGroup != null)
                        {
                            // Each shade group keeps the dirty state it had before being loaded
                            // into the list, so one that was clean is marked clean again.
                            bool shadeGroupIsDirty = shadeGroup.IsDirty;
                            LoadItemInternal(shadeGroup);
                            if (shadeGroupIsDirty == false)
                            {
                                shadeGroup.MarkClean();
                            }
                        }
                    }
                }
            }
            if (!isDirty)
            {
                MarkClean();
            }
        }
        #endregion

        #region AssignItemInternal
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // Only shade groups are handled here, and any other child type goes to the base
            // override settings.
            if (child.ObjectType == ObjectType.ShadeGroup)
            {
                ProgrammingCorruptionsHelper.Log.LogDebug("Assigning the Hyperion Brightness settings to Shade group. \r\n HyperionBrightnessSettings ID: {HyperionBrightnessSettingsId} \r\nShadeGroup ID : {ShadeGroupId} \r\n", Id, child.Id);
                AssignedShadeGroups.AddItem(child as ShadeGroup);
                // Both ends are marked dirty: this object under AssignedShadeGroups and the shade
                // group under BrightnessSettings.
                RaisePropertyChangeAndMarkDirty("AssignedShadeGroups");
                child.RaisePropertyChangeAndMarkDirty("BrightnessSettings");
            }
            else
            {
                base.AssignItemInternal(child);
            }
        }
        #endregion

        #region UnassignItemInternal
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.ShadeGroup)
            {
                ProgrammingCorruptionsHelper.Log.LogDebug("Unassigning the Hyperion Brightness settings. \r\n HyperionBrightnessSettings ID: {HyperionBrightnessSettingsId} \r\nShadeGroup ID : {ShadeGroupId} \r\n", Id, child.Id);
                AssignedShadeGroups.RemoveItem(child as ShadeGroup);
                // Removing the last shade group deletes these settings. With two groups assigned,
                // unassigning one keeps the settings, and unassigning the second deletes them.
                if (AssignedShadeGroups.GetContents().Count == 0)
                {
                    //Delete this if the BrightnessSettings is not being Used by any ShadeGroup
                    ProgrammingCorruptionsHelper.Log.LogDebug("Deleting the Hyperion Brightness settings as no shade group is using it. \r\nHyperionBrightnessSettings ID: {HyperionBrightnessSettingsId} \r\n", Id);
                    Delete();
                }
            }
            else
            {
                base.UnassignItemInternal(child);
            }
        } 
        #endregion

        internal override void LoadItemInternal(DomainObjectBase itemToAssign)
        {
            // Loads without the dirty marking and change notification that AssignItemInternal
            // performs. Any item that is not a shade group throws BelridorInvalidArgumentException.
            if (itemToAssign.ObjectType == ObjectType.ShadeGroup)
            {
                AssignedShadeGroups.LoadItem(itemToAssign as ShadeGroup);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.IncorrectDomainObjectType, typeof(HyperionOverrideSettings).ToString());
            }
        }
        #region public methods

        /// <summary>
        /// Returns the list's contents as read-only, loading them from the database on first use.
        /// </summary>
        public ReadOnlyCollection<ShadeGroup> GetAssignedShadeGroups()
        {
            return AssignedShadeGroups.GetContents();
        }        

        #endregion

        #region Hyperion override constants

        /// <summary>
        /// Reads the constants registered for this type, which the static constructor ensures are
        /// present.
        /// </summary>
        internal static HyperionOverrideConstants Defaults
        {
            get
            {
                return HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HyperionBrightnessSettings));
            }
        }

        internal static void SetHyperionOverrideConstants()
        {
            // The null check limits registration to one time, even if this is called again after
            // the static constructor.
            if (HyperionOverrideConstants.GetHyperionOverrideConstants(typeof(HyperionBrightnessSettings)) == null)
            {
                HyperionOverrideConstants defaultHyperionBrightnessOverrideSettings = new HyperionOverrideConstants();
                defaultHyperionBrightnessOverrideSettings.SunnyTimeOut = 2; // Time for state transition from Dynamic Partial to Dynamic Medium
                defaultHyperionBrightnessOverrideSettings.DefaultTimeUntilOverride = Configuration.HyperionDefaultsConfiguration.Instance.BrightOverrideDelay;
                defaultHyperionBrightnessOverrideSettings.DefaultHysteresis = Configuration.HyperionDefaultsConfiguration.Instance.BrightOverrideHysteresis;
                defaultHyperionBrightnessOverrideSettings.HysteresisType = HysteresisType.Negative;

                // The default threshold level is chosen by matching the configured default
                // threshold against the per-level light levels, in order. For example, if it
                // equals BrightOverrideForOfficeWalkway but not BrightOverrideForCommonArea,
                // Mostly is chosen. If it matches neither, Completely is chosen.
                if (Configuration.HyperionDefaultsConfiguration.Instance.BrightOverrideDefaultThreshold == Configuration.HyperionDefaultsConfiguration.Instance.BrightOverrideForCommonArea)
                {
                    defaultHyperionBrightnessOverrideSettings.DefaultLightLevelThreshold = LightLevelThreshold.Partially;
                }
                else if (Configuration.HyperionDefaultsConfiguration.Instance.BrightOverrideDefaultThreshold == Configuration.HyperionDefaultsConfiguration.Instance.BrightOverrideForOfficeWalkway)
                {
                    defaultHyperionBrightnessOverrideSettings.DefaultLightLevelThreshold = LightLevelThreshold.Mostly;
                }
                else
                {
                    defaultHyperionBrightnessOverrideSettings.DefaultLightLevelThreshold = LightLevelThreshold.Completely;
                }

                // Fixed ranges: time until override 1 to 360, hysteresis 10 to 10000, light-level
                // threshold 0 to 120000, and visor position 0 to 100.
                defaultHyperionBrightnessOverrideSettings.MinimumValueForTimeUntilOverride = 1;
                defaultHyperionBrightnessOverrideSettings.MaximumValueForTimeUntilOverride = 360;
                defaultHyperionBrightnessOverrideSettings.MinimumValueForHysteresis = 10;    //VSTS107913
                defaultHyperionBrightnessOverrideSettings.MaximumValueForHysteresis = 10000; //VSTS107913
                defaultHyperionBrightnessOverrideSettings.MinimumValueForLightLevelThreshold = 0;     //VSTS101716 US5    //VSTS107913
                defaultHyperionBrightnessOverrideSettings.MaximumValueForLightLevelThreshold = 120000;  //VSTS101716 US5    //VSTS107913

                defaultHyperionBrightnessOverrideSettings.MinimumValueForVisorPosition = 0;     //VSTS101716 US6
                defaultHyperionBrightnessOverrideSettings.MaximumValueForVisorPosition = 100;     //VSTS101716 US6

                // Each threshold level's default light level comes from configuration, while the
                // three light-level name strings stay fixed.
                defaultHyperionBrightnessOverrideSettings.PartiallyDefaultLightLevel = Configuration.HyperionDefaultsConfiguration.Instance.BrightOverrideForCommonArea;
                defaultHyperionBrightnessOverrideSettings.MostlyDefaultLightLevel = Configuration.HyperionDefaultsConfiguration.Instance.BrightOverrideForOfficeWalkway;
                defaultHyperionBrightnessOverrideSettings.CompletelyDefaultLightLevel = Configuration.HyperionDefaultsConfiguration.Instance.BrightOverrideForOfficeAreaNearWindow;
                defaultHyperionBrightnessOverrideSettings.CompletelyLightLevel = "CompletelyBrightLightLevel";
                defaultHyperionBrightnessOverrideSettings.MostlyLightLevel = "MostlyBrightLightLevel";
                defaultHyperionBrightnessOverrideSettings.PartiallyLightLevel = "PartiallyBrightLightLevel";
                defaultHyperionBrightnessOverrideSettings.DefaultVisorPosition = Configuration.HyperionDefaultsConfiguration.Instance.BrightOverridePosition;
                
                HyperionOverrideConstants.RegisterHyperionOverrideConstants(typeof(HyperionBrightnessSettings), defaultHyperionBrightnessOverrideSettings);
            }
        }

        #endregion
    }
}
