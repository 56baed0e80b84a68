/*
 * Holds an area's own settings record, reached lazily through a HyperionSettingsSingleChild tied
 * to the owning area. The four UseDefault flags live on that record, which must be an
 * IAreaHyperionSettings, and the base class forwards every other value to it. Fetch checks whether
 * a record exists, LoadFrom wraps a record already read, and the public constructor starts a new
 * one. ChangeToGlobal clears the record and hands back a global state.
 */
using System.Text;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    internal class AreaHyperionSettingsLocal : AreaHyperionSettingsState
    {
        private HyperionSettingsSingleChild hyperionSettingsSingleChild = null;
        /// <summary>
        /// Field initialisers run before any constructor body, including the private parameterless
        /// one, so the child accessor can always read the localized entity name.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        
       /// <summary>
       /// Used only by Fetch. It skips base(owner), so Fetch assigns owner afterwards.
       /// </summary>
       private AreaHyperionSettingsLocal()
        {
        }
       

        private AreaHyperionSettingsLocal(AreaHyperionSettings settings, Area owner) : base(owner)
        {
            // Reading the accessor first creates and fetches the child, then Set replaces its
            // value with the given record.
            HyperionSettingsSingleChild.Set(settings);
        }

        public AreaHyperionSettingsLocal(Area owner)
            : base(owner)
        {
            HyperionSettingsSingleChild.SetNew();
        }

        private HyperionSettingsSingleChild HyperionSettingsSingleChild
        {
            [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
            get
            {
                // Created on first use with the current Owner, so owner must be set before
                // Settings or Clear is first used; Fetch relies on this order.
                if (hyperionSettingsSingleChild == null)
                {
                    hyperionSettingsSingleChild = new HyperionSettingsSingleChild(Owner, stringManager.GetString(I18NStringKey.Entity_domain_area_Hyperion));
                    hyperionSettingsSingleChild.Fetch();
                }
                return hyperionSettingsSingleChild;
            }

        }

        public override IHyperionSettings Settings
        {
            get { return this.HyperionSettingsSingleChild.Value; }
        }

        public override bool UseDefaultHyperionBehaviorSettings
        {
            // The cast throws InvalidCastException if the record is not an IAreaHyperionSettings.
            // A null record throws NullReferenceException when the member is read.
            get { return ((IAreaHyperionSettings)Settings).UseDefaultHyperionBehaviorSettings; }
            set { ((IAreaHyperionSettings)Settings).UseDefaultHyperionBehaviorSettings = value; }
        }

        public override bool UseDefaultHyperionManualOverrideSettings
        {
            get { return ((IAreaHyperionSettings)Settings).UseDefaultHyperionManualOverrideSettings; }
            set { ((IAreaHyperionSettings)Settings).UseDefaultHyperionManualOverrideSettings = value; }
        }

        public override bool UseDefaultHyperionNighttimeSettings
        {
            get { return ((IAreaHyperionSettings)Settings).UseDefaultHyperionNighttimeSettings; }
            set { ((IAreaHyperionSettings)Settings).UseDefaultHyperionNighttimeSettings = value; }
        }

        public override bool UseDefaultHyperionWorkEnvironmentSettings
        {
            get { return ((IAreaHyperionSettings)Settings).UseDefaultHyperionWorkEnvironmentSettings; }
            set { ((IAreaHyperionSettings)Settings).UseDefaultHyperionWorkEnvironmentSettings = value; }
        }

        public override IAreaHyperionSettingsState ChangeToGlobal()
        {
            // Deleting local settings
            Clear();
            return new AreaHyperionSettingsGlobal(Owner);
        }

        public override IAreaHyperionSettingsState ChangeToLocal()
        {
            return this;
        }

        public override void Clear()
        {
            HyperionSettingsSingleChild.Clear();
        }

        // This method returns null if no AreaHyperionSettings exist for this Area.
        internal static IAreaHyperionSettingsState Fetch(Area owner)
        {
            AreaHyperionSettingsLocal newLocal = new AreaHyperionSettingsLocal();
            newLocal.owner = owner;
            // Reading Settings fetches the record for the owner. A null result means the area has
            // no local settings, and the probe object is dropped.
            if (newLocal.Settings == null)
            {
                return null;
            }
            else
            {
                return newLocal;
            }
        }

        internal static AreaHyperionSettingsLocal LoadFrom(AreaHyperionSettings settings, Area owner)
        {
            return new AreaHyperionSettingsLocal(settings, owner);
        }
    }
}
