/*
 * The send history of one outgoing message: the message, when it was first sent, when it was last
 * sent, whether acknowledgements are expected and how many times it has gone out. Absent from the
 * first commit; written from ReactorManager, which records each send and resend, and
 * OutgoingMessageStore, which keeps one per tracked message id.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor
{
    public class TransmissionState
    {
        public TransmissionState(NetworkMessage msg)
        {
            Msg = msg;
        }

        public NetworkMessage Msg { get; }

        public long OriginalTimestamp { get; private set; }

        public long LastTimestamp { get; private set; }

        public bool AcknowledgementsExpected { get; private set; }

        public byte NumberOfCommunicationAttempts { get; private set; }

        public void SendingAtTimeWithAcknowledgements(long ticks) => Sending(ticks, true);

        public void SendingAtTimeNoAcknowledgements(long ticks) => Sending(ticks, false);

        /// <summary>
        /// Each resend counts one more attempt; the original timestamp stays.
        /// </summary>
        public void ResendingAtTime(long ticks)
        {
            LastTimestamp = ticks;
            NumberOfCommunicationAttempts++;
        }

        private void Sending(long ticks, bool acknowledgementsExpected)
        {
            OriginalTimestamp = LastTimestamp = ticks;
            AcknowledgementsExpected = acknowledgementsExpected;
            NumberOfCommunicationAttempts = 1;
        }
    }
}
