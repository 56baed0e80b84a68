/*
 * Email server setting commands; besides Unknown, only TestSmtpSettings is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.EmailServerSettingResourceRepresentation
{
    public enum EmailServerSettingCommandType
    {
        Unknown,
        TestSmtpSettings
    }
}
