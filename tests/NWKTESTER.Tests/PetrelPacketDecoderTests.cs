/*
 * Feeds PetrelPacketDecoder lines made of a fixed prefix followed by hex byte pairs. The tests
 * check the parsed fields, the derived lengths and the isValid and Error pair, for good lines and
 * for broken ones.
 */
using Xunit;

namespace NWKTESTER.Tests
{
    public class PetrelPacketDecoderTests
    {
        [Fact]
        public void Decodes_a_command_packet_and_an_event_packet()
        {
            // header, length 05, source, message, control bits, no events, destination, modifier,
            // command 0A, subcommand 0B, two data bytes
            var command = new PetrelPacketDecoder("~PETREL_PACKET,0000" + "05" + "12345678" + "01" + "00" + "00" + "87654321" + "FF" + "0A" + "0B" + "CAFE");

            // Error is passed as the assert message, so a failure shows why the line was rejected.
            Assert.True(command.isValid, command.Error);
            Assert.Equal(0x12345678u, command.Source);
            Assert.Equal(0x87654321u, command.Destination);
            Assert.Equal(0xFF, command.DestinationModifier);
            Assert.Equal(0x0A, command.Command);
            Assert.Equal(0x0B, command.Subcommand);
            Assert.Equal(new byte[] { 0xCA, 0xFE }, command.CommandData);
            // The expected lengths in both packets fit the length byte minus the event count minus
            // one: 05 − 0 − 1 = 4 here.
            Assert.Equal(4, command.CommandLength);
            Assert.True(command.isCommand);
            Assert.False(command.isEvent);

            // length 0A with three event bytes, lowercase digits, no command data
            var evt = new PetrelPacketDecoder("~PETREL_PACKET,0000" + "0a" + "0000abcd" + "01" + "00" + "03" + "112233" + "00000001" + "00" + "21" + "02");

            Assert.True(evt.isValid, evt.Error);
            Assert.Equal(0xABCDu, evt.Source);
            Assert.Equal(1u, evt.Destination);
            Assert.Equal(0x21, evt.Command);
            Assert.Equal(0x02, evt.Subcommand);
            Assert.True(evt.isEvent);
            Assert.Equal(3, evt.EventLength);
            // The same count gives 0A − 3 − 1 = 6, even though no data follows the subcommand.
            Assert.Equal(6, evt.CommandLength);
            // CommandData is empty, not null, when no data bytes follow.
            Assert.Empty(evt.CommandData);
        }

        [Fact]
        public void A_line_cut_short_is_invalid_and_keeps_the_fields_read_before()
        {
            // two event bytes announced, then the line ends before the destination
            var cut = new PetrelPacketDecoder("~PETREL_PACKET,0000" + "05" + "12345678" + "01" + "00" + "02" + "1122");

            // Fields parsed before the line ran out keep their values, so isValid must be checked
            // before any field is trusted.
            Assert.False(cut.isValid);
            Assert.Equal("invalid length", cut.Error);
            Assert.Equal(0x12345678u, cut.Source);
            Assert.Equal(2, cut.EventLength);
        }

        [Fact]
        public void A_wrong_prefix_an_even_length_or_a_non_hex_pair_is_rejected()
        {
            // The prefix is compared with case, so the lowercase form gives "invalid packet"
            // rather than a length error.
            Assert.Equal("invalid packet", new PetrelPacketDecoder("~petrel_packet,0000051234567801000087654321FF0A0B").Error);
            // A line that ends inside the source field also reports "invalid length".
            Assert.Equal("invalid length", new PetrelPacketDecoder("~PETREL_PACKET,00000512").Error);
            var notHex = new PetrelPacketDecoder("~PETREL_PACKET,0000ZZ12");
            Assert.False(notHex.isValid);
            // Only the presence of a message is checked here, not its wording.
            Assert.NotEqual("", notHex.Error);
        }
    }
}
