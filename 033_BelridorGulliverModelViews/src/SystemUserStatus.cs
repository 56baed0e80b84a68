/*
 * Enabled and Disabled each carry a text id, and Enabled is 0, the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    public enum SystemUserStatus
    {
        [I18NInformation(13973)]
        Enabled,
        [I18NInformation(13974)]
        Disabled,
    }
}
