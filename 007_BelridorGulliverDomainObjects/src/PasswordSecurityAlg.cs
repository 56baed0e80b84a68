/*
 * Password algorithm tag, Unknown 0 as the default and pbkdf2 as 1.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum PasswordSecurityAlg
    {
        Unknown = 0,
        pbkdf2 = 1
    }
}
