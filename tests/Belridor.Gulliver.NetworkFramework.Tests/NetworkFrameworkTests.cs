/*
 * Checks two NetworkFramework pieces. A protocol's validator registry keeps the first delegate
 * registered for that protocol and returns null for a protocol with none. A CLBuffer slice equals
 * another buffer only when the bytes in their ranges match.
 */
using Belridor.Gulliver.NetworkFramework;
using Xunit;

public class NetworkFrameworkTests
{
    [Fact]
    public void RegisteredValidatorIsFoundForItsProtocolAndTheFirstRegistrationStays()
    {
        ValidateReceivedMessage first = (index, buffer) => buffer.Length - index;
        BelridorProtocol.DeviceIP.RegisterValidator(first);
        BelridorProtocol.DeviceIP.RegisterValidator((index, buffer) => -1);

        ValidateReceivedMessage found = BelridorProtocol.DeviceIP.GetValidator();

        Assert.Same(first, found);
        // first returns buffer.Length - index, so 4 - 1 = 3; the second registration, which would
        // give -1, was not kept.
        Assert.Equal(3, found(1, new byte[4]));
        Assert.Null(BelridorProtocol.IPL.GetValidator());
    }

    [Fact]
    public void BufferSlicesCompareByTheBytesInTheirRanges()
    {
        // Covers indices 1 up to 3 of the array, the bytes 1 and 2, so it equals {1, 2, 5} taken
        // from 0 up to 2.
        var slice = new CLBuffer(new byte[] { 9, 1, 2 }, 1, 3);

        Assert.Equal(2, slice.Length());
        Assert.True(slice.Equals(new CLBuffer(new byte[] { 1, 2, 5 }, 0, 2)));
        Assert.False(slice.Equals(new CLBuffer(new byte[] { 1, 3 })));
        Assert.False(slice.Equals(null));
        Assert.Throws<ArgumentException>(() => new CLBuffer(null, 0, 0));
    }
}
