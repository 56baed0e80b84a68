/*
 * Lists the user properties sent to the flag server. On each member, one attribute gives the
 * property's name on the server and the other gives the value type the server expects.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public enum SystemPropertyType
    {
        [NameOnFeatureFlagServer("desktopAppVersion")]
        [SystemPropertyValueTypeOnServer(SystemPropertyValueType.String)]
        Version = 0,

        [NameOnFeatureFlagServer("systemType")]
        [SystemPropertyValueTypeOnServer(SystemPropertyValueType.String)]
        ProductType = 1,

        [NameOnFeatureFlagServer("userguid")]
        [SystemPropertyValueTypeOnServer(SystemPropertyValueType.String)]
        UserGuid = 2,

        /// <summary>
        /// This is the only Boolean property here, while the others are sent as strings.
        /// </summary>
        [NameOnFeatureFlagServer("isRunningAsMSIXPackage")]
        [SystemPropertyValueTypeOnServer(SystemPropertyValueType.Boolean)]
        IsRunningAsMSIXPackage = 3,


        [NameOnFeatureFlagServer("MSIXChannelType")]
        [SystemPropertyValueTypeOnServer(SystemPropertyValueType.String)]
        MSIXChannelType = 4,
        // members named by 047, written here; numbers not in the first commit
        AppUserId = 5,
        AppVersion = 6,
        IsRunningAsWindowsPackage = 7,
        PackageType = 8,
        Product = 9,
        ProductName = 10,
        UserId = 11
    };
}
