using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The BACnet base address a user enters in the conversion popup (047's UpdateBaseAddressForBacnet) or on the
/// transfer tool's command line goes through BacnetUtility.IsBaseAddressValidForBacnet, which widens it by reference.
/// </summary>
[Collection("Configured")]
public class BacnetBaseAddressTests
{
    [Fact]
    public void A_base_address_longer_than_seven_digits_is_refused_and_kept_as_entered()
    {
        // Eight digits ending in zeros: widening to seven digits must not shrink it (10^-1 rounded to 0 made it 0,
        // which then passed as valid and was applied in basic mode).
        long baseAddress = 12300000;
        Assert.False(BacnetUtility.IsBaseAddressValidForBacnet(ref baseAddress, out int noOfDigits));
        Assert.Equal(12300000, baseAddress);
        Assert.Equal(3, noOfDigits);
    }
}
