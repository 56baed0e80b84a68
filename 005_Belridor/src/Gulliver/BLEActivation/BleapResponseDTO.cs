/*
 * Pairs a header with a body as a response whose communique type is always "ReadResponse". All
 * members are set only by the constructor.
 */
namespace Belridor.Gulliver.BLEActivation
{
    public class BleapResponseDTO
    {
        public string CommuniqueType { get; private set; }
        public BLeapHeader Header { get; private set; }
        public IBleapObjectDTO Body { get; private set; }

        public BleapResponseDTO(BLeapHeader header, IBleapObjectDTO body)
        {
            CommuniqueType = "ReadResponse";
            Header = header;
            Body = body;
        }
    }
}
