/*
 * Defines a response with a body whose ResponseType always reports ExceptionResponse, so code that
 * switches on the type can tell it apart from other replies.
 */

namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class ExceptionResponse : LeapCommandResponseWithBody
    {
        /// <summary>
        /// Exception Response Type
        /// </summary>
        public override LeapResponseType ResponseType
        {
            get { return LeapResponseType.ExceptionResponse; }
        }
    }
}
