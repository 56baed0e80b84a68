/*
 * Gives a role check usable as userRole.IsDefaultUserRole(), with the built-in set written out in
 * a single condition.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides helper extension methods for UserRoleEnum instances.
    /// </summary>
    public static class UserRoleExtension
    {
        /// <summary>
        /// Determines whether the specified user role is one of the system default roles.
        /// </summary>
        /// <param name="userRole">The role enumeration value to evaluate.</param>
        /// <returns>
        /// True if the role is a default system role (Administrator, PowerUser, Customer, Monitor); otherwise, false.
        /// </returns>
        public static bool IsDefaultUserRole(this UserRoleEnum userRole)
        {
            bool isDefaultUserRole = false;

            // Any other value, including a number cast to the enum that names no member, leaves
            // the result false.
            if ((userRole == UserRoleEnum.Administrator) ||
                (userRole == UserRoleEnum.PowerUser) ||
                (userRole == UserRoleEnum.Customer) ||
                (userRole == UserRoleEnum.Monitor))
            {
                isDefaultUserRole = true;
            }

            return isDefaultUserRole;
        }
    }
}
