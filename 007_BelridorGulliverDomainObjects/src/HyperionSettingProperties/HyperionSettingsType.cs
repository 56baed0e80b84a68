/*
 * Lists the four kinds of area shade behaviour settings, stored as a byte: shade movement, night
 * time, manual override and work environment.
 */
using Belridor.Gulliver.DomainObjects;





namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    #region HyperionSettingsInterface

    public enum HyperionSettingsType : byte
    {
        ShadeMovementBehavior,
        NightTimeSettings,
        ManualOverrideSettings,
        WorkEnvironmentSettings
    }

    #endregion
}
