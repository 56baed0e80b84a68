/*
 * Stand-in for a lighting-control processor answering the program's commands, which cannot be had
 * here. It reads a command as MessageHeader writes it (the framing of LoopbackProcessor) and builds
 * the Acknowledgement that the processor sends back: the command's message id, from this processor
 * to the command's sender. A command for another processor, or a message that is no command,
 * gets no answer.
 */
namespace LoopbackProcessor
{
    public static class CommandAcknowledger
    {
        private const byte Command = 0x00, Acknowledgement = 0x01, Broadcast = 0xFF;

        public static byte[] Answer(byte[] message, byte processorId)
        {
            if (message.Length < 8 || message[0] != 0x4C || message[1] != 0x45 || message[2] != 0x49 || (message[3] & 0x07) != Command)
            {
                return null;
            }

            int systemIdBytes = (message[3] & 0xE0) == 0 ? 0 : 2;
            int at = 4 + systemIdBytes;
            byte sender = message[at], receiver = message[at + 1];
            if (receiver != processorId && receiver != Broadcast)
            {
                return null;
            }

            byte[] answer = new byte[8 + systemIdBytes];
            Array.Copy(message, answer, 4 + systemIdBytes);
            answer[3] = (byte)((message[3] & 0xE0) | Acknowledgement);
            answer[at] = processorId;
            answer[at + 1] = sender;
            answer[at + 2] = message[at + 2];
            answer[at + 3] = message[at + 3];
            return answer;
        }
    }
}
