/*
 * Sends a byte block built by the caller under the timeclock enable-state operation id. The
 * payload is just the constructor's bytes handed to the writer as they are. Any reply is ignored,
 * so the caller must lay out the whole payload beforehand.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
#pragma warning disable 54401

    public class TimeclockSetEnableStateCommand : DataTransferCommand
    {
        private byte[] dataBuffer;

        public TimeclockSetEnableStateCommand(byte[] dataBuffer):
            base()
        {
            this.dataBuffer = dataBuffer;
        }

        public override UInt16 GetOperationId()
        {
            return (UInt16)Command.Operation.TimeclockSetEnableState;
        }

        /// <summary>
        /// The timeout is read from the communication policy each time it is asked for, so a policy
        /// change applies to commands sent afterwards.
        /// </summary>
        public override UInt32 GetTimeout()
        {
            return CommunicationManager.Instance.Policy.ExpireOutgoingMsgMilliseconds;
        }


        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "writer");

            writer.Write(dataBuffer);
        }

        /// <summary>
        /// Reply content is discarded; the result is null whatever arrives.
        /// </summary>
        public override Object UnmarshalResponse(CLBuffer buffer)
        {
            return null;

        }
    }

#pragma warning restore 54401
}
