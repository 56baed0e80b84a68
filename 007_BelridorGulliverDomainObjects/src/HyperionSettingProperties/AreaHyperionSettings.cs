/*
 * Declares the area-level setting interfaces. An internal state contract ties an area to its
 * settings and lets it switch between local and global settings. Four public interfaces each add a
 * use-default flag to their base setting interface.
 */
using Belridor.Gulliver.DomainObjects;




namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    #region IAreaHyperionSettings

    internal interface IAreaHyperionSettingsState : IAreaHyperionSettings
    {
        /// <summary>
        /// Owner is the area these settings belong to, and Settings holds the setting values this
        /// state exposes.
        /// </summary>
        Belridor.Gulliver.DomainObjects.Area Owner { get; }
        IHyperionSettings Settings { get; }

        /// <summary>
        /// Both switches return a settings state of this same interface type, so the result can
        /// itself be switched again.
        /// </summary>
        IAreaHyperionSettingsState ChangeToLocal();
        IAreaHyperionSettingsState ChangeToGlobal();
        /// <summary>
        /// Clear takes no arguments and returns nothing; it acts on the state in place.
        /// </summary>
        void Clear();

        /// <summary>
        /// Method to load the setting class
        /// </summary>
        /// <param name="settings"></param>
        void LoadChildInternal(Belridor.Gulliver.DomainObjects.AreaHyperionSettings settings);
    }

    /// <summary>
    /// IHyperionBehaviorSettingProperties is the top level interface for hyperion Behavior settings. It has all the properties needed for 
    /// manipulating Behavior Settings, the properties also include notification events that will be triggered upon changing the 
    /// related properties.
    /// </summary>
    public interface IAreaHyperionBehaviorSettingProperties : IHyperionBehaviorSettingProperties
    {
        /// <summary>
        /// When true, the area uses the default behaviour settings instead of its own values.
        /// </summary>
        bool UseDefaultHyperionBehaviorSettings { get; set; }
    }

    /// <summary>
    /// IHyperionManualOverrideSettingProperties is the top level interface for hyperion manual override settings. It has all 
    /// the properties needed for manipulating manual override settings. the properties also include notification events 
    /// that will be triggered upon changing the related properties.
    /// </summary>
    public interface IAreaHyperionManualOverrideSettingProperties : IHyperionManualOverrideSettingProperties
    {
        /// <summary>
        /// When true, the area uses the default manual override settings instead of its own values.
        /// </summary>
        bool UseDefaultHyperionManualOverrideSettings { get; set; }
    }

    /// <summary>
    /// IHyperionNighttimeSettingProperties is the top level interface for hyperion nighttime settings. It has include all the 
    /// properties needed for manipulating nighttime Settings. the properties also include notification events that will be 
    /// triggered upon changing the related properties.
    /// </summary>
    public interface IAreaHyperionNighttimeSettingProperties : IHyperionNighttimeSettingProperties
    {
        /// <summary>
        /// When true, the area uses the default nighttime settings instead of its own values.
        /// </summary>
        bool UseDefaultHyperionNighttimeSettings { get; set; }
    }

    /// <summary>
    /// IHyperionWorkEnvironmentSettingProperties is the top level interface for hyperion workenvironment settings. It has all 
    /// the properties needed for manipulating workenvironment Settings. the properties also include notification events that 
    /// will be triggered upon changing the related properties.
    /// </summary>
    public interface IAreaHyperionWorkEnvironmentSettingProperties : IHyperionWorkEnvironmentSettingProperties
    {
        /// <summary>
        /// When true, the area uses the default work environment settings instead of its own
        /// values.
        /// </summary>
        bool UseDefaultHyperionWorkEnvironmentSettings { get; set; }
    }


    #endregion
}
