/*
 * Byte-sized system user role with explicit values None 0, User 1 and Admin 2, each tagged with
 * display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{

    public enum SystemUserRole : byte
    {
        [I18NInformationAttribute(ResourceConstants.USER_ROLE_NONE)]
        None = 0,
        [I18NInformationAttribute(ResourceConstants.USER_ROLE_USER)]
        User = 1,
        [I18NInformationAttribute(ResourceConstants.USER_ROLE_ADMIN)]
        Admin = 2
    }
}
