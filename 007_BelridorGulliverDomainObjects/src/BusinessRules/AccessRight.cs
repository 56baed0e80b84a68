/*
 * Written here from its one caller, CannotDeleteLastApplicationAdmin. A user's rights are stored as a
 * set of 029's GulliverApplicationId (User.AccessType; User's log-in test needs every bit of the application's value).
 * Inferred from that test: full access to system configuration and security settings is the right to log in to the
 * security list application; advanced (area) access is the Design and Setup application.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal static class AccessRight
    {
        internal const GulliverApplicationId FullAccess = GulliverApplicationId.SecurityListApplication;
        internal const GulliverApplicationId Access_Advanced = GulliverApplicationId.DesignAndSetup;
    }
}
