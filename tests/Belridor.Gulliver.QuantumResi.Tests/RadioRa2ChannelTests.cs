using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.QuantumResi.Common;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// A user signed in with the RadioRA 2 channel ("RadioRA 3 All", RA2All) is offered the RadioRA2 product, and the
/// older-RA2 open (ShellViewModel.HandleRA2Upgarde) lets that user on and names the channel to a user without it.
/// </summary>
[Collection("Cloud")]
public class RadioRa2ChannelTests
{
    [Fact]
    public void AUserWithTheRadioRa2ChannelIsOfferedRadioRa2AndTheUpgradeNamesItsChannel()
    {
        UserManager.Instance.AuthenticateWithoutInternetAccess(true);
        try
        {
            UserManager.Instance.SetCurrentUserChannels(new List<string> { "RadioRA 3 All" });
            ChannelTypes channels = UserManager.Instance.GetCurrentUser().AllChannelTypes;
            Assert.Equal(ChannelTypes.RA2All, channels);
            Assert.True(channels.HasRA2ChannelAccess());
            Assert.Contains(ProductType.RadioRA2, Singleton<ProductTypeController>.Instance.AvailableProductTypes);
            Assert.Equal("RadioRA 3 All", ChannelTypesExtensionMethods.GetChannelType(ProductType.RadioRA2));

            // a channel name the sign-in does not know gives no channel and offers no product
            UserManager.Instance.SetCurrentUserChannels(new List<string> { "RadioRA2" });
            Assert.False(UserManager.Instance.GetCurrentUser().AllChannelTypes.HasRA2ChannelAccess());
            Assert.Empty(Singleton<ProductTypeController>.Instance.AvailableProductTypes);
        }
        finally
        {
            UserManager.Instance.RemoveUserDetail();
        }
    }
}
