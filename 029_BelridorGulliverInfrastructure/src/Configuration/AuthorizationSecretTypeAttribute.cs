/*
 * An attribute that tags a single enum field with one AuthorizationSecretTypes value, which
 * reflection code can read back from the field.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// Custom attribute for ApplicationNames defined in AuthorizationSecretTypes enum
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class AuthorizationSecretTypeAttribute : Attribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="authorizationSecretTypes"></param>
        public AuthorizationSecretTypeAttribute(AuthorizationSecretTypes authorizationSecretTypes)
        {
            // The setter is private, so the value is fixed by the attribute's constructor
            // argument.
            this.AuthorizationSecretTypes = authorizationSecretTypes;
        }

        /// <summary>
        /// Security Application name.
        /// </summary>
        public AuthorizationSecretTypes AuthorizationSecretTypes { get; private set; }
    }
}
