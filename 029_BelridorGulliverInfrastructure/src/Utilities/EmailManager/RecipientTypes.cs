/*
 * The recipient classes of Simple MAPI's MapiRecipDesc.ulRecipClass (originator, To, Cc, Bcc), which
 * MailRecipient names as RecipientTypes.MAPI_TO: the first commit holds no declaration of them.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.EmailManager
{
    public enum RecipientTypes
    {
        MAPI_ORIG = 0,
        MAPI_TO = 1,
        MAPI_CC = 2,
        MAPI_BCC = 3
    }
}
