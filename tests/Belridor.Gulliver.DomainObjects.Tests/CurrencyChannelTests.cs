using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// GetCurrencyType prices in no currency unless the user holds a pricing channel
/// (DomainUtilityFunctions.DoesUserHasCurrencyChannels). The user comes back from the stored user file, whose channel
/// flags are read as saved when the file names no channel.
/// </summary>
public class CurrencyChannelTests
{
    private static bool StoredUserHasCurrencyChannels(ChannelTypes channels)
    {
        string file = UserManager.GetSSOCredentialFilePath();
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        string json = JsonConvert.SerializeObject(new { Username = "pat@example.test", Machineid = UserManager.Instance.GetMachineId(), Channels = channels });
        File.WriteAllText(file, Crypto.Encrypt(json, "UserInformation"));
        try
        {
            UserManager.Instance.SetCurrentUser(null);
            bool hasCurrencyChannels = DomainUtilityFunctions.DoesUserHasCurrencyChannels();
            // the user read back is the stored one (the marker is long's sign bit), not the guest
            Assert.Equal(channels, UserManager.Instance.GetCurrentUser().ChannelTypes);
            return hasCurrencyChannels;
        }
        finally
        {
            UserManager.Instance.RemoveUserDetail();
        }
    }

    [Fact]
    public void AnOfflineUserHoldsNoCurrencyChannelAndAUserWithAPricingChannelDoes()
    {
        // The four channels the offline sign-in names (ProductTypeController.SetOfflineServerModeChannels).
        Assert.False(StoredUserHasCurrencyChannels(ChannelTypes.GenericOffline | ChannelTypes.RetailerGeneral | ChannelTypes.RetailerSpecific | ChannelTypes.ManufacturerNonSpecific));
        Assert.True(StoredUserHasCurrencyChannels(ChannelTypes.Pricing_CAN | ChannelTypes.RA2All));
    }
}
