/*
 * Parses one line made of the "~PETREL_PACKET," prefix and hex digit pairs into the fields of one
 * radio packet, all inside the constructor. An offset walks forward through the text, checking
 * that enough characters remain before each fixed-width field and turning each two hex digits into
 * a byte. Any failure, including a non-hex pair, is caught and its message is kept in Error, and
 * isValid stays false. Fields read before the failure keep their values.
 */
using System;

namespace NWKTESTER {
    class PetrelPacketDecoder {
        string text;
        bool isvalid;
        uint source;
        uint destination;
        byte destinationmodifier;
        byte command;
        byte subcommand;
        byte[] commanddata;
        byte commandlength;
        byte[] eventdata;
        byte eventlength;
        byte packetlength;
        string error;

        public PetrelPacketDecoder(string message) {
            isvalid = false;
            packetlength = 0;
            eventlength = 0;
            commandlength = 0;
            error = "";

        // Only the uppercased copy is parsed and returned by Text, but the prefix test below uses
        // the original message, so the prefix must already be uppercase.
        text = message.ToUpper();
        try {
            eventdata = new byte[0];
            commanddata = new byte[0];
            if (!message.StartsWith("~PETREL_PACKET,"))
                throw new Exception("invalid packet");
            uint pos = 15;
            int len = text.Length;
            // After the odd-length prefix every field is a whole number of digit pairs, so a valid
            // line has odd length; e.g. no events and two data bytes give 15+4+2+8+4+2+8+2+2+2+4 =
            // 53 characters.
            if ((text.Length & 1) == 0)
                throw new Exception("invalid length");
            pos += 4;
            if ((len - pos) < 2)
                throw new Exception("invalid length");
            packetlength = Convert.ToByte(text.Substring((int)pos, 2), 16);
            pos += 2;
            if ((len - pos) < 8)
                throw new Exception("invalid length");
            source = Convert.ToUInt32(text.Substring((int)pos, 8), 16);
            pos += 8;
            pos += 2; //skip message 01
            pos += 2; // skip controlbits
            if ((len - pos) < 2)
                throw new Exception("invalid length");
            eventlength = Convert.ToByte(text.Substring((int)pos, 2), 16);
            // Command length is what the packet length leaves after the event bytes and one more
            // byte; e.g. packet length 0x0A with 3 event bytes gives 6.
            commandlength = (byte) (packetlength - eventlength - 1);
            pos += 2;
            // Event bytes are only skipped, and a length that runs past the end of the text makes
            // the next check throw.
            pos += (uint)(eventlength*2); //skip event data
            if ((len - pos) < 8)
                throw new Exception("invalid length");
            destination = Convert.ToUInt32(text.Substring((int)pos, 8), 16);
            pos += 8;
            if ((len - pos) < 2)
                throw new Exception("invalid length");
            destinationmodifier = Convert.ToByte(text.Substring((int)pos, 2), 16);
            pos += 2;
            if ((len - pos) < 2)
                throw new Exception("invalid length");
            command = Convert.ToByte(text.Substring((int)pos, 2), 16);
            pos += 2;
            if ((len - pos) < 2)
                throw new Exception("invalid length");
            subcommand = Convert.ToByte(text.Substring((int)pos, 2), 16);
            pos += 2;
            if ((len - pos) < 0)
                throw new Exception("invalid length");
            // Everything after the subcommand is command data at two characters per byte, and the
            // odd-length rule makes this remainder even.
            len = (len - (int) pos) >> 1;
            if (len > 0) {
                commanddata = new byte[len];
                for (int i = 0; i < len; i++) {
                    commanddata[i] = Convert.ToByte(text.Substring((int)pos, 2), 16);
                    pos += 2;
                }
            }
            isvalid = true;
        } catch (Exception e) {
            error = e.Message;
        }
    }

    public string Text {
        get { return text; }
    }

    public string Error {
        get { return error; }
    }

    public bool isValid {
        get { return isvalid; }
    }

    public uint Source {
        get { return source; }
    }

    public uint Destination {
        get { return destination; }
    }

    public byte DestinationModifier {
        get { return destinationmodifier; }
    }

    /// <summary>
    /// Event and command are flagged separately from their lengths, so one packet can report both.
    /// </summary>
    public bool isEvent {
        get { return eventlength > 0; }
    }

    public bool isCommand {
        get { return commandlength > 0; }
    }

    public byte Command {
        get { return command; }
    }

    public byte Subcommand {
        get { return subcommand; }
    }

    public byte[] CommandData {
        get { return commanddata; }
    }

    public byte EventLength {
        get { return eventlength; }
    }

    public byte CommandLength {
        get { return commandlength; }
    }

    public byte PacketLength {
        get { return packetlength; }
    }
}
}
