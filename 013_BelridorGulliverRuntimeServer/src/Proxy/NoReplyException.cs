/*
 * Absent from the first commit; written from its callers (CommunicationEntity, 007's FileUploader):
 * some processors did not answer a command; ReplySet holds the replies that arrived and, in
 * NoResponseSystems, the processors that stayed silent.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Proxy
{
    [Serializable]
    public class NoReplyException : BelridorException
    {
        public NoReplyException(ReplySet replySet)
            : base(I18NStringKey.ProcessorNotResponding)
        {
            ReplySet = replySet;
        }

        public ReplySet ReplySet { get; }
    }
}
