/*
 * User roles, Admin through Monitor numbered 0 to 4, each with its own I18NInformation key.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure
{
    public enum UserRolesEnum
    {
        [I18NInformation(20686)]Admin,
        [I18NInformation(23029)]Programmer,
        [I18NInformation(23028)]Controller,
        [I18NInformation(13154)]Custom,
        [I18NInformation(25623)]Monitor
    }
}
