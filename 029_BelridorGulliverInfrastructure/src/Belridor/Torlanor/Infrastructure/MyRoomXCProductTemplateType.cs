/*
 * Lists template kinds: None is the zero default, and only Connected carries an I18NInformation
 * key.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure
{
    public enum MyRoomXCProductTemplateType
    {
        None,
        [I18NInformation(36279)]Connected,
        // members named by 047, written here; numbers not in the first commit
        MyRoomXCPreset = 2,
        MyRoomXCTemplate = 3,
        PendantPlus = 4
    }
}
