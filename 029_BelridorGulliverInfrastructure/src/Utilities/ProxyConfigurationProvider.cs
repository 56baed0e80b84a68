/*
 * Finds the proxy address that Windows reports for the current user and stores it in the
 * application's configuration. ReadProxySettings tries three sources in turn: the .NET system web
 * proxy, the WinHTTP query of the user's Internet Explorer settings, and the Internet Settings
 * registry key. It stops at the first non-blank address. Each source catches and logs its own
 * exceptions and returns null, so a failure in one only moves the search on to the next.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Class to provide and read the proxy settings related to App
    /// Reads proxy settings from WebProxy, WinHttpGetIEProxyConfigForCurrentUser and then registry if the above dont return valid proxy settings
    /// </summary>
    [BelridorLogging]
    public static partial class ProxyConfigurationProvider
    {
        private class LogT { }

        /// <summary>
        /// Fills the struct with the current user's settings; the strings it points to are
        /// allocated by the call and must be freed by the caller.
        /// </summary>
        [DllImport("winhttp.dll", SetLastError = true)]
        static extern bool WinHttpGetIEProxyConfigForCurrentUser(ref WinhttpCurrentUserIeProxyConfig pProxyConfig);

        /// <summary>
        /// The sequential layout mirrors the native structure field for field, and the bool
        /// marshals as a four-byte Win32 BOOL, so the field order and types must stay as they are.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct WinhttpCurrentUserIeProxyConfig
        {
            internal bool AutoDetect;
            internal IntPtr AutoConfigUrl;
            internal IntPtr Proxy;
            internal IntPtr ProxyBypass;
        }

        /// <summary>
        /// Call this method to read the proxy configuration and set the Proxy setting in runtime/global settings
        /// Only when proxy settings should be used, it attempts reading from System.Net.WebProxy, and if that is empty it would attempt the following
        ///     1. WinHttpGetIEProxyConfigForCurrentUser
        ///     2. Registry - Local system Proxy setting with HKEY_CURRENT_USER/Software/Microsoft/Windows/CurrentVersion/Internet Settings/ProxyServer/
        /// If none of them returns a proxy address, the existing proxy setting is not overridden.
        /// </summary>
        public static void ReadProxySettings()
        {
            // When this check returns false, the method returns without touching the configured
            // proxy address.
            if (BelridorServiceConnectionUrlProvider.ShouldUseProxySettings())
            {
                string proxyAddress = ReadProxyFromSystemWebProxy();
                if (string.IsNullOrWhiteSpace(proxyAddress))
                {
                    proxyAddress = GetWinHttpIEProxyConfigForCurrentUser();
                }
                if (string.IsNullOrWhiteSpace(proxyAddress))
                {
                    proxyAddress = GetProxySettingsFromRegistry();
                }
                if (!string.IsNullOrWhiteSpace(proxyAddress))
                {
                    GulliverConfiguration.Instance.ProxyServerAddress = proxyAddress;
                }
            }
        }

        private static string ReadProxyFromSystemWebProxy()
        {
            try
            {
                var systemWebProxy = WebRequest.GetSystemWebProxy();
                if (systemWebProxy is null)
                {
                    return null;
                }

                Log.LogDebug("WebProxy: {IsWebProxy}, type of proxy: {ProxyType}", systemWebProxy is WebProxy, systemWebProxy.GetType().ToString());

                // A concrete WebProxy reports its fixed address directly; a null Address yields
                // null, which sends the search on to WinHTTP.
                if (systemWebProxy is WebProxy webProxy)
                {
                    Log.LogInformation("Proxy Configuration - Address: {ProxyAddress}", webProxy.Address);
                    return webProxy.Address?.ToString();
                }

                // Any other proxy implementation is asked which proxy it would use for the login
                // service URL, which resolves a per-destination setting for that host; a malformed
                // URL throws and is caught below.
                var webProxyAddress = systemWebProxy.GetProxy(new Uri(BelridorServiceConnectionUrlProvider.GetConnectionString("MyBelridorLoginServiceURL")));
                if (webProxyAddress != null)
                {
                    Log.LogInformation("Proxy address from GetSystemWebProxy: {ProxyAddress}", webProxyAddress.ToString());
                    return webProxyAddress.ToString();
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception while reading SystemWebProxy");
            }
            return null;

        }

        private static string GetWinHttpIEProxyConfigForCurrentUser()
        {
            WinhttpCurrentUserIeProxyConfig proxyConfig = default;
            try
            {
                if (WinHttpGetIEProxyConfigForCurrentUser(ref proxyConfig))
                {
                    // Each native string is copied into a managed string here, before the finally
                    // block frees its buffer; a null pointer gives null.
                    var autoConfigUrl = Marshal.PtrToStringUni(proxyConfig.AutoConfigUrl);
                    var autoDetect = proxyConfig.AutoDetect;
                    var proxy = Marshal.PtrToStringUni(proxyConfig.Proxy);
                    var proxyBypass = Marshal.PtrToStringUni(proxyConfig.ProxyBypass);
                    Log.LogDebug("AutoConfigURL: {AutoConfigUrl}, AutoDetect: {AutoDetect}, Proxy: {Proxy}, ProxyBypass: {ProxyBypass}", autoConfigUrl, autoDetect, proxy, proxyBypass);
                    // Only the manual proxy string is returned, and it is returned as-is, without
                    // the URI normalisation the registry path applies; the auto-config and bypass
                    // values are only logged.
                    return proxy;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception while reading WinHttpIEProxyConfigForCurrentUser");
            }
            finally
            {
                // The finally block runs on success, failure and exception alike, and it releases
                // whichever buffers were filled; the struct starts zeroed, so pointers that were
                // never set are skipped.
                if (proxyConfig.AutoConfigUrl != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(proxyConfig.AutoConfigUrl);
                }

                if (proxyConfig.Proxy != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(proxyConfig.Proxy);
                }

                if (proxyConfig.ProxyBypass != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(proxyConfig.ProxyBypass);
                }
            }

            return null;
        }

        private static string GetProxySettingsFromRegistry()
        {
            try
            {
                Log.LogDebug("Read registry key for proxy");
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
                {
                    if (key != null)
                    {
                        // The values are read as DWORDs. A missing value counts as 0, and a value
                        // of another type throws on the cast and is logged below. Only ProxyEnable
                        // and ProxyServer affect the result; the other flags are only logged.
                        bool res = ((int?)key.GetValue("ProxyEnable") ?? 0) == 1;
                        string proxyAdd = key.GetValue("ProxyServer") as string;
                        bool migrateProxy = ((int?)key.GetValue("MigrateProxy") ?? 0) == 1;
                        bool ProxyAdvanced = ((int?)key.GetValue("PrivacyAdvanced") ?? 0) == 1;
                        bool ProxyHttp = ((int?)key.GetValue("ProxyHTTP1.1") ?? 0) == 1;
                        Log.LogDebug("Found the Key, Proxy Enabled: {ProxyEnabled}, Proxy Server Address: {ProxyServerAddress}, MigrateProxy: {MigrateProxy}, ProxyAdvanced: {ProxyAdvanced}, ProxyHttp: {ProxyHttp}", res, proxyAdd, migrateProxy, ProxyAdvanced, ProxyHttp);
                        if (res)
                        {
                            var validProxyAddress = GetValidProxyAddress(proxyAdd);
                            if (!string.IsNullOrWhiteSpace(validProxyAddress))
                            {
                                Log.LogInformation("Valid Proxy address from Registry Key: {ProxyAddress}", validProxyAddress);
                                return validProxyAddress;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception while reading registry entry for Proxy settings");
            }
            return null;
        }
        private static string GetValidProxyAddress(string proxyAddress)
        {
            if (string.IsNullOrWhiteSpace(proxyAddress))
            {
                return null;
            }
            else if (Uri.TryCreate(proxyAddress, UriKind.Absolute, out Uri proxyUri))
            {
                return proxyUri.ToString();
            }
            else if (Uri.TryCreate("http://" + proxyAddress, UriKind.Absolute, out Uri uri))
            {
                return uri.ToString();
            }
            else if (Uri.TryCreate("https://" + proxyAddress, UriKind.Absolute, out Uri uri1))
            {
                return uri1.ToString();
            }
            Log.LogInformation("Could not create valid proxy URL from: {ProxyAddress}", proxyAddress);
            return null;
        }

        /// <summary>
        /// Resolves the logger from BelridorLogging&lt;LogT&gt; on every access instead of caching
        /// it.
        /// </summary>
        private static ILogger<LogT> Log
        {
            get
            {
                return BelridorLogging<LogT>.Log;
            }
        }
    }
}
