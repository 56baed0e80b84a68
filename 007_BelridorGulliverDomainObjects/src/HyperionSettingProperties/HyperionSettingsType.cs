/*
 * Lists the four kinds of area shade behaviour settings, stored as a byte: shade movement, night
 * time, manual override and work environment.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.DataBackup;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Persistence.DatabaseWrappers;

using Belridor.Gulliver.DomainObjects.Hyperion;




namespace HyperionSettingProperties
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
