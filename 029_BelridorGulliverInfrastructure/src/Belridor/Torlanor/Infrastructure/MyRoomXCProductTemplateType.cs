/*
 * Lists template kinds: None is the zero default, and only Connected carries an I18NInformation
 * key.
 */
using Belridor.Torlanor.Infrastructure.I18N;

namespace Belridor.Torlanor.Infrastructure
{
    public enum MyRoomXCProductTemplateType
    {
        None,
        [I18NInformation(36279)]Connected
    }
}
