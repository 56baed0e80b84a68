/*
 * Reads markers attached to the members of GulliverApplicationId by reflection and answers
 * per-application questions from them, falling back to a default when a member has no marker. The
 * database-upgrade path starts at GetBackwardCompatibleGulliverApplicationId, which prefers a
 * fixed backward-compatible id and otherwise asks GetVersionSpecificApplicationId for the id that
 * an older database version used. GetRuntimeServerMode combines the local-only marker with two
 * GulliverConfiguration settings. The remaining methods classify applications by fixed member
 * lists and keep no state between calls.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    #region GulliverApplicationIdExtensionMethods class
    public static class GulliverApplicationIdExtensionMethods
    {

        #region GetBackwardCompatibleGulliverApplicationId Methods
        /// <summary>
        /// Gets the gulliver application id backward compatible gulliver application id.
        /// </summary>
        /// <param name="currentApplicationType">Type of the current application.</param>
        /// <param name="oldVersion">The old version.Version of the database from which upgade is performed</param>
        /// <returns></returns>
        public static int GetBackwardCompatibleGulliverApplicationId(this GulliverApplicationId currentApplicationType, Version oldVersion)
        {
            // The field is looked up by the member's name, so the value must be a single named
            // member of GulliverApplicationId. Only the first marker found is read.
            object[] attr = currentApplicationType.GetType().GetField(currentApplicationType.ToString()).GetCustomAttributes(typeof(GulliverApplicationIdBackwardCompatibilityAttribute), false);
            if ((attr != null) && (attr.Length > 0))
            {
                // A fixed backward-compatible id wins for every oldVersion, so the version map is
                // never consulted for such a member.
                return (attr[0] as GulliverApplicationIdBackwardCompatibilityAttribute).BackwardCompatibleGulliverApplicationId;
            }
            else
            {
                return currentApplicationType.GetVersionSpecificApplicationId(oldVersion);
            }
        }
        #endregion

        #region GetVersionSpecificApplicationId Methods
        /// <summary>
        /// Gets the version specific application id.
        /// </summary>
        /// <param name="currentApplicationType">Type of the current application.</param>
        /// <param name="oldVersion">Version of database from which upgade is performaed</param>
        /// <returns></returns>
        public static int GetVersionSpecificApplicationId(this GulliverApplicationId currentApplicationType, Version oldVersion)
        {
            // Starts from the current numeric value. That value is returned unchanged when no map
            // entry lies above oldVersion, including when the member has no map entries and the
            // loop runs zero times.
            int orignalApplicationId = (int)currentApplicationType;
            object[] attributes = currentApplicationType.GetType().GetField(currentApplicationType.ToString()).GetCustomAttributes(typeof(DBVersionToGulliverApplicationIdMapAttribute), false);
            // Starting at the largest mapped version and only ever lowering it makes the loop
            // settle on the smallest mapped version strictly greater than oldVersion, whatever
            // order the markers come in.
            Version maxVersion = attributes.Max(element => ((DBVersionToGulliverApplicationIdMapAttribute)element).OldVersion);

            foreach (DBVersionToGulliverApplicationIdMapAttribute attr in attributes)
            {
                // For entries 2.0 -> 10 and 3.0 -> 20: oldVersion 1.0 admits both and ends at 2.0,
                // giving 10. oldVersion 2.5 admits only 3.0, giving 20. oldVersion 3.0 admits
                // neither and keeps the current id. When two entries share a version, the later
                // one wins because of >=.
                if (maxVersion >= attr.OldVersion && attr.OldVersion > oldVersion)
                {
                    maxVersion = attr.OldVersion;
                    orignalApplicationId = attr.GulliverApplicationIdInOlderVersion;
                }
            }

            return orignalApplicationId;
        }

        #endregion

        #region ShouldHaveLocalOnlyConnection Methods
        /// <summary>
        /// Determines whether the application should have a local-only runtime server connection.
        /// </summary>
        /// <param name="currentApplicationType">Type of the current application.</param>
        /// <returns></returns>
        public static bool ShouldHaveLocalOnlyConnection(this GulliverApplicationId currentApplicationType)
        {
            object[] attr = currentApplicationType.GetType().GetField(currentApplicationType.ToString()).GetCustomAttributes(typeof(RuntimeServerConnectionAttribute), false);
            // Members without the marker count as not local-only, which sends them down the remote
            // branch of GetRuntimeServerMode.
            return ((attr != null) && (attr.Length > 0) && (attr[0] as RuntimeServerConnectionAttribute).LocalOnlyConnection);

        }
        #endregion

        #region GetRuntimeServerRemoteAccessLevel Methods

        /// <summary>
        /// Gets the runtime server remote access level.
        /// </summary>
        /// <param name="currentApplicationType">Type of the current application.</param>
        /// <returns></returns>
        public static RuntimeServerRemoteAccessLevel GetRuntimeServerRemoteAccessLevel(this GulliverApplicationId currentApplicationType)
        {
            object[] attr = currentApplicationType.GetType().GetField(currentApplicationType.ToString()).GetCustomAttributes(typeof(RuntimeServerConnectionAttribute), false);
            if ((attr != null) && (attr.Length > 0))
            {
                return (attr[0] as RuntimeServerConnectionAttribute).AccessLevel;
            }
            else
            {
                // Members without the marker get no remote access.
                return RuntimeServerRemoteAccessLevel.None;
            }
        }
        #endregion

        #region GetRuntimeServerMode Methods
        /// <summary>
        /// Gets the runtime server mode.
        /// </summary>
        /// <param name="currentApplicationType">Type of the current application.</param>
        /// <returns></returns>
        public static RuntimeServerMode GetRuntimeServerMode(this GulliverApplicationId currentApplicationType)
        {
            // None survives only for a local-only application whose CommunicationMode is not
            // "online".
            RuntimeServerMode runtimeserverMode = RuntimeServerMode.None;
            if (ShouldHaveLocalOnlyConnection(currentApplicationType))
            {
                // Both settings are compared case-insensitively with the invariant culture, so
                // "Online" or "TRUE" also match. They are read from the configuration instance on
                // every call rather than cached here.
                if (string.Compare(GulliverConfiguration.Instance.CommunicationMode, "online", true, I18NManager.InvariantCulture) == 0)
                {
                    runtimeserverMode = RuntimeServerMode.Local;
                }
            }
            else
            {
                // Applications without the local-only marker are remote only when RuntimeRemoting
                // is "true". Any other value, including null, means Local.
                if (string.Compare(GulliverConfiguration.Instance.RuntimeRemoting, "true", true, I18NManager.InvariantCulture) == 0)
                {
                    runtimeserverMode = RuntimeServerMode.Remote;
                }
                else
                {
                    runtimeserverMode = RuntimeServerMode.Local;
                }
            }

            return runtimeserverMode;
        }
        #endregion

        #region IsProcessorSystemBasedHierarchyApplication Methods
        /// <summary>
        /// Determines whether [is processor system based view application] [the specified current application type].
        /// </summary>
        /// <param name="currentApplicationType">Type of the current application.</param>
        /// <returns></returns>
        public static bool IsProcessorSystemBasedHierarchyApplication(this GulliverApplicationId currentApplicationType)
        {
            // Only QuantumResi qualifies.
            return currentApplicationType == GulliverApplicationId.QuantumResi;
        }

        #endregion IsProcessorSystemBasedHierarchyApplication

        #region GetAuthorizationSecretTypes Methods
        /// <summary>
        /// Gets the authorization secret types of the gulliver application
        /// </summary>
        /// <param name="gulliverApplicationId">The gulliver application id.</param>
        /// <returns></returns>
        public static AuthorizationSecretTypes GetAuthorizationSecretTypes(this GulliverApplicationId gulliverApplicationId)
        {
            // Members without the marker have AuthorizationSecretTypes.None.
            object[] attr = gulliverApplicationId.GetType().GetField(gulliverApplicationId.ToString()).GetCustomAttributes(typeof(AuthorizationSecretTypeAttribute), false);
            if ((attr != null) && (attr.Length > 0))
            {
                return (attr[0] as AuthorizationSecretTypeAttribute).AuthorizationSecretTypes;
            }
            else
            {
                return AuthorizationSecretTypes.None;
            }
        }
        #endregion

        #region IsDesignToolApplication Method
        /// <summary>
        /// Check if the application is design tool (checks if design document is loaded from application)
        /// </summary>
        /// <param name="applicationId">The application id</param>
        /// <returns></returns>
        public static bool IsDesignToolApplication(this GulliverApplicationId applicationId)
        {
            // Lists the same four members as IsGlobalPreferenceSupported. A change to one list
            // does not carry over to the other.
            switch (applicationId)
            {
                case GulliverApplicationId.QuantumResi:
                case GulliverApplicationId.StandaloneQS:
                case GulliverApplicationId.MyRoom:
                case GulliverApplicationId.MergedQuantum:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        #region IsGlobalPreferenceSupported
        /// <summary>
        /// Gets the global preference supported.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <returns></returns>
        public static bool IsGlobalPreferenceSupported(this GulliverApplicationId applicationId)
        {
            // This is a separate list from IsDesignToolApplication, so the two can be changed
            // independently.
            switch (applicationId)
            {
                case GulliverApplicationId.QuantumResi:
                case GulliverApplicationId.StandaloneQS:
                case GulliverApplicationId.MyRoom:
                case GulliverApplicationId.MergedQuantum:
                    return true;
                default:
                    return false;
            }
        }
        #endregion
        #region IsServerApplication
        /// <summary>
        /// Server applications form a fixed list that shares no member with the design tools. Any
        /// member not named here, including ones later added to the enum, returns false.
        /// </summary>
        public static bool IsServerApplication(this GulliverApplicationId applicationId)
        {
            switch (applicationId)
            {
                case GulliverApplicationId.AlertServer:
                case GulliverApplicationId.ControlAndMonitoring:
                case GulliverApplicationId.QGateway:
                case GulliverApplicationId.ReportingServer:
                case GulliverApplicationId.RuntimeService:
                case GulliverApplicationId.ServiceManager:
                case GulliverApplicationId.ServiceManagerUI:
                    return true;
                default:
                    return false;
            }
        }
        #endregion
    }
    #endregion GulliverApplicationIdExtensionMethods
}
