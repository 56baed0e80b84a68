/*
 * Central table of header names, fixed header values and cloud service base addresses shared by
 * the service clients. Header names are compile-time constants. Base addresses are static readonly
 * fields, read once from BelridorServiceConnectionUrlProvider when the class is first initialized,
 * so later configuration changes are not picked up while the process runs. Several addresses are
 * built by appending a path to DTDTApiBaseUrl, so that field must stay declared above them.
 * MuleSoftBaseUrl is the one computed member: it prefers a feature-flag value and falls back to
 * configuration.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using System;

namespace Belridor.Gulliver.CommonServices
{
    public static class ApiConstants
    {
        /// <summary>
        /// AuthorizationTokenHelper uses this as the prefix of the Authorization header value,
        /// followed by one space.
        /// </summary>
        public const string AuthorizationBearerKey = "Bearer";
        public const string AuthorizationKey = "Authorization";
        public const string RequestIdKey = "X-Request-ID";
        public const string EntityHrefKey = "Entity-Href";
        public const string AuthTokenKey = "x-auth-token";
        public const string OcpApimSubscriptionKey = "Ocp-Apim-Subscription-Key";
        public const string IoTSupportFileXApiKey = "x-api-key";
        public const string AcceptEncoding = "Accept-Encoding";
        public const string OriginKey = "Origin";
        public const string AcceptKey = "Accept";
        public const string LogikIoOrigin = "localhost";
        public const string LogikIoV2ContentType = "application/vnd.logik.cfg-v2+json";
        public const string AcceptLanguage = "Accept-Language";
        // Lazy load the flag value only when needed
        private static readonly Lazy<string?> flagValue = new(()=>
            FeatureFlagType.MuleSoftBaseUrlOverride.GetFeatureFlagValue()
        );
        // Expose as string, non-nullable
        public static string MuleSoftBaseUrl =>
            string.IsNullOrEmpty(flagValue.Value)
                ? BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(MuleSoftBaseUrl))
                : flagValue.Value;
        /// <summary>
        /// This is read once at type initialization. MuleSoftBaseUrl works differently: its flag is
        /// read lazily on first access, and while the flag is null or empty its configuration
        /// fallback is read again on every access.
        /// </summary>
        public static readonly string DTDTApiBaseUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(DTDTApiBaseUrl));
        /// <summary>
        /// Static initializers run in declaration order, so DTDTApiBaseUrl is already set here. For
        /// a base value B this yields B/design, and the fields below yield B/share and
        /// B/change-order.
        /// </summary>
        public static readonly string PlaceApiBaseUrl = DTDTApiBaseUrl + "/design";
        public static readonly string ShareApiBaseUrl = DTDTApiBaseUrl + "/share";
        public static readonly string BackendCloudBaseUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(BackendCloudBaseUrl));
        public static readonly string SystemDeployApiBaseUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(SystemDeployApiBaseUrl));
        public static readonly string ChangeOrdersApiBaseUrl =DTDTApiBaseUrl + "/change-order";
        public static readonly string PreferenceManagerApiBaseUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(PreferenceManagerApiBaseUrl));
        public static readonly string ScopeOfWorkApiBaseUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(ScopeOfWorkApiBaseUrl));
        public static readonly string OcpApimSubscriptionToken = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(OcpApimSubscriptionToken));
        public static readonly string IoTSupportFileUploadApiBaseUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(IoTSupportFileUploadApiBaseUrl));
        public static readonly string IoTSupportFileXApiKeyValue = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(IoTSupportFileXApiKeyValue));
        public static readonly string NotificationsApiBaseUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(NotificationsApiBaseUrl));
        public static readonly string PlaceFirstNavigationUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(PlaceFirstNavigationUrl));
        /// <summary>
        /// The key is a string literal rather than nameof, so renaming this field does not change
        /// the configuration key that is looked up.
        /// </summary>
        public static readonly string MSIXPackageServiceUrl = BelridorServiceConnectionUrlProvider.GetConnectionString("MSIXPackageSeviceUrl");
        public static readonly string SalesforceBaseUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(SalesforceBaseUrl));
        public static readonly string LogikIoBaseUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(LogikIoBaseUrl));
        public static readonly string BelridorAnalyticServiceUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(nameof(BelridorAnalyticServiceUrl));
    }
}
