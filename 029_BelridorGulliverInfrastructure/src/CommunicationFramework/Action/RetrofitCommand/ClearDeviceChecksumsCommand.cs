/*
 * Builds the command that asks the processor to clear its stored device checksums, with a
 * transfer-session GUID as the whole payload. The bytes are written exactly as given, and no reply
 * content is read: UnmarshalResponse returns null whatever buffer arrives, including none.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand
{
	using ExceptionFramework;
	using I18N;
	using NetworkFramework;
	using System;

	/// <summary>
	/// Summary description for ClearDeviceChecksums.
	/// </summary>
	public class ClearDeviceChecksumsCommand : DataTransferCommand
    {
        /// <summary>
        /// Keeps a reference to the caller's array rather than a copy, so changing the array before
        /// MarshalPayload runs changes what is sent.
        /// </summary>
        public ClearDeviceChecksumsCommand(byte[] data)
        {
            transferSessionGUID = data;
        }

        public override ushort GetOperationId() { return (ushort)Operation.ClearDeviceChecksums; }

        /// <summary>
        /// Transfer session GUID - to validate during the transactional-operation.
        /// </summary>
        private readonly byte[] transferSessionGUID;

        
        /// <summary>
        /// Returns the same policy value as Command.GetTimeout, read again on every call.
        /// </summary>
        public override uint GetTimeout()
        {
            return CommunicationManager.Instance.Policy.ExpireOutgoingMsgMilliseconds;
        }

       
        /// <summary>
        /// A null writer is rejected before anything is written.
        /// </summary>
        public override void MarshalPayload(Protocol.GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException((I18NStringKey)1013, new object[] { "writer" });
            }

            // The stored bytes are written as they are, at whatever length the caller supplied.
            writer.Write(transferSessionGUID);
        }

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            return null;
        }
    }
}
