/*
 * Room template choice; None is the only member and carries an I18NInformation display id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum RoomTemplateEnum
    {
        [I18NInformation(1116)]
        None
    }
}
