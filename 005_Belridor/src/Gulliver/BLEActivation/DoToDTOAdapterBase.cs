/*
 * Holds the steps every adapter shares. Subclasses supply the body and the reply handling, and the
 * base wraps any non-null body with a header. The header is built from the message type and URL
 * given to the constructor.
 */
using System.Collections.Generic;
using System.Net;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.BLEActivation
{
    public abstract class DOToDTOAdapterBase : IDOtoBleapDTOAdapter
    {
        public abstract void UpdateDomainObjectFromBleapResponse(BleapResponseDTO bleapResponse);
        protected abstract IBleapObjectDTO GetBody(System.Collections.Generic.IEnumerable<IDomainObject> domainObjects);

        public MessageBodyType MessageBodyType { get; private set; }

        protected string messageURL = string.Empty;

        protected DOToDTOAdapterBase(MessageBodyType messageType, string _messageURL)
        {
            this.MessageBodyType = messageType;
            this.messageURL = _messageURL;
        }

        // Note: This returns null in case there are no objects to report, instead of crashing.
        public BleapResponseDTO CreateDTOFromDomainObject(System.Collections.Generic.IEnumerable<IDomainObject> domainObjects)
        {
            BleapResponseDTO responseDTO = null;
            // A null body means there is nothing to report. In that case no header is built and
            // the method returns null.
            IBleapObjectDTO body = GetBody(domainObjects);

            if (body != null)
            {
                responseDTO = new BleapResponseDTO(GetHeader(), body);
            }

            return responseDTO;
        }

        private BLeapHeader GetHeader()
        {
            return new BLeapHeader()
            {
                MessageBodyType = this.MessageBodyType.ToString(),
                StatusCode = $"{(int)HttpStatusCode.OK} {HttpStatusCode.OK.ToString()}",
                Url = this.messageURL
            };
        }

        /// <summary>
        /// By default there are no validators. Adapters that need checks override this method.
        /// </summary>
        public virtual IEnumerable<IBleapDataValidator> GetDataValidators()
        {
            return new List<IBleapDataValidator>();
        }
    }
}
