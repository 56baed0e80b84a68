/*
 * Helpers for the ApplicationIds flags. One parses a comma-separated integration string into
 * combined flags, and the other reads the AuthorizationSecretTypes recorded on an enum field
 * through AuthorizationSecretTypeAttribute.
 */
using Belridor.Core.Utils;
using System;
using System.Reflection;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class AuthorizationSecretTypeAttribute
        :
        Attribute
    {
        public AuthorizationSecretTypeAttribute(AuthorizationSecretTypes authorizationSecretTypes)
        {
            AuthorizationSecretTypes = authorizationSecretTypes;
        }
        public AuthorizationSecretTypes AuthorizationSecretTypes { get; private set; }
    }

    public static class ApplicationIdsExtensions
    {
        #region Public Static Methods
        public static ApplicationIds ParseApplicationIdsIntegrationString(this string value)
        {
            // value must not be null. Each comma-separated token is trimmed and compared with the
            // integration string of every enum value, and each match is ORed into the result.
            // Unknown tokens add nothing, and an input that matches nothing gives None.
            var applicationIdsStrings = value.Split(',');

            var ret = ApplicationIds.None;
            foreach (var applicationIdsString in applicationIdsStrings)
            {
                foreach (ApplicationIds enumValue in Enum.GetValues(typeof(ApplicationIds)))
                {
                    if (applicationIdsString.Trim() == enumValue.ToIntegrationString())
                    {
                        ret |= enumValue;
                    }
                }
            }
            return ret;
        }

        public static AuthorizationSecretTypes GetAuthorizationSecretTypes(this ApplicationIds applicationIds)
        {
            // Looks up the enum field whose name is the value's ToString, then returns the type
            // from its attribute, or None when no single field matches or the field has no attribute.
            var fi = applicationIds.GetType().GetField(applicationIds.ToString());
            if (fi == null)
            {
                return AuthorizationSecretTypes.None;
            }
            var attrs = fi.GetCustomAttributes(typeof(AuthorizationSecretTypeAttribute), false);
            if (attrs != null && attrs.Length > 0)
            {
                return ((AuthorizationSecretTypeAttribute)attrs[0]).AuthorizationSecretTypes;
            }
            return AuthorizationSecretTypes.None;

        }
    #endregion
    }
}
