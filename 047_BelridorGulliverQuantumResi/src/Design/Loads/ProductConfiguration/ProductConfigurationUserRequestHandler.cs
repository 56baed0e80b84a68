/*
 * Opens a modal window that hosts a WebView2 showing the product configurator for one fixture,
 * then writes the configured result back to that fixture. SelectProduct builds the window, the
 * browser control and a ProductConfiguratorWebViewRequestService. Every web message the page posts
 * goes to that service, and its MfeReady, FamilySelected, ProductConfigured and CloseRequested
 * events drive the rest. The page starts at a local stub file, or goes straight to the
 * configurator when the fixture already has a product reference key. Before each configurator
 * navigation, an auth token and the chosen family are injected as a document-creation script. The
 * handlers share that script's id so that only one such script stays registered.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json.Linq;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.ProductConfiguration
{
    [BelridorLogging]
    public class ProductConfigurationUserRequestHandler
    {
        private static ILogger<ProductConfigurationUserRequestHandler> Log => BelridorLogging<ProductConfigurationUserRequestHandler>.Log;

        /// <summary>
        /// Resolved from the service locator on every access; it is used for the success summary
        /// and for errors raised while applying a product.
        /// </summary>
        private IMessageDialogService MessageDialogService => Singleton<ServiceLocator>.Instance.GetMessageDialogService();

        /// <summary>
        /// Fixture schedule view model given to the constructor; the shown code uses it only to ask
        /// whether a fixture's type may be changed.
        /// </summary>
        private BelridorLightsFixtureScheduleViewModel eph;
        public ProductConfigurationUserRequestHandler(BelridorLightsFixtureScheduleViewModel FixtureScheduleViewModel)
        {
            eph = FixtureScheduleViewModel;
        }


        /// <summary>
        /// Does nothing unless the parameter is a FixtureModelView. The method blocks in ShowDialog
        /// until the configurator window closes.
        /// </summary>
        public void SelectProduct(object parameter)
        {
            if (parameter is not FixtureModelView fixtureModelView)
                return;

            try
            {
                var webView = new WebView2();

                var requestService = new ProductConfiguratorWebViewRequestService();

                string? hostInfoScriptId = null;

                // Setup waits for Loaded because the environment and CoreWebView2 are created
                // asynchronously. All event subscriptions below are made before ShowDialog, so
                // they are in place before Loaded can fire and before any message arrives.
                webView.Loaded += async (_, _) =>
                {
                    try
                    {
                        const string EnvironmentName = "BelridorProductConfiguratorDemo";
                        // A fixed folder under the temp path, so the browser profile (cookies,
                        // cache) is reused each time the configurator is opened.
                        string userDataFolder = Path.Combine(Path.GetTempPath(), EnvironmentName);

                        var env = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
                        await webView.EnsureCoreWebView2Async(env);

                        webView.CoreWebView2.WebMessageReceived += (_, args) =>
                        {
                            string messageJson;
                            try
                            {
                                messageJson = args.TryGetWebMessageAsString();
                            }
                            catch (ArgumentException)
                            {
                                // Message was posted as a raw JSON object (not a string); fall back to the JSON property
                                messageJson = args.WebMessageAsJson;
                            }

                            // Every message, in either form, is parsed by the request service,
                            // which raises the events handled below.
                            requestService.ProcessRequest(messageJson);
                        };

                        // If this item already has a product reference key, open the configurator for it with the default family
                        if (!string.IsNullOrEmpty(fixtureModelView.ProductReferenceKey))
                        {
                            await LoadProductConfiguratorMfeAsync(GetDefaultFamilySelection(), fixtureModelView.ProductReferenceKey);
                            return;
                        }

                        // With no reference key, the stub page is shown first and the configurator
                        // is loaded only after a family is selected.
                        string htmlFilePath = ProductConfiguratorStub.LoadStubFile();
                        webView.Source = new Uri(htmlFilePath);
                    }
                    catch (Exception exception)
                    {
                        Log.LogError(exception);
                    }
                };

                var window = new Window
                {
                    Title = "Product Configurator",
                    Content = webView,
                    Width = 900,
                    Height = 650,
                    Owner = Application.Current.MainWindow,
                };

                // Disposing the control when the window closes also drops any script still
                // registered.
                window.Closed += (_, _) => webView?.Dispose();

                // The family list is read again from the config each time the page reports ready,
                // then posted back as a string message.
                requestService.MfeReady += (_, _) =>
                {
                    RunOnUIThread(() =>
                    {
                        var families = GetLiveFamilies();
                        webView?.CoreWebView2?.PostWebMessageAsString(ProductConfiguratorWebViewRequestService.BuildHostInfoMessage(families));
                    });
                };

                requestService.FamilySelected += (_, selection) =>
                {
                    // The async lambda runs as an Action. Its own try/catch logs load failures,
                    // because nothing awaits it.
                    RunOnUIThread(async () =>
                    {
                        if (selection is null)
                        {
                            return;
                        }

                        var liveSelection = FindLiveFamilySelection(selection);
                        if (liveSelection is null)
                        {
                            return;
                        }

                        try
                        {
                            // When a family is picked, the family's ConfigurableProductId is used
                            // as the product reference key for the new page.
                            await LoadProductConfiguratorMfeAsync(liveSelection, liveSelection.ConfigurableProductId);
                        }
                        catch (Exception exception)
                        {
                            Log.LogError(exception);
                        }
                    });
                };

                requestService.ProductConfigured += (_, response) =>
                {
                    RunOnUIThread(() =>
                    {
                        try
                        {
                            // The reference key is copied from the request service only when the
                            // product was actually applied. A refused type change or missing data
                            // leaves the old key in place.
                            if (ApplyConfiguredProduct(fixtureModelView, response))
                            {
                                fixtureModelView.ProductReferenceKey = requestService.LastProductReferenceKey;
                            }
                        }
                        catch (Exception exception)
                        {
                            MessageDialogService.ShowError(exception.Message);
                        }

                        // The window closes after every configured response, whether it was
                        // applied, refused or failed with an error dialog.
                        window.Close();
                    });
                };

                requestService.CloseRequested += (_, _) =>
                {
                    RunOnUIThread(() =>
                    {
                        try
                        {
                            // A close request returns the window to the stub instead of closing
                            // it. The injection script is removed first, so the stub document does
                            // not receive host info.
                            RemoveHostInfoBootstrap();
                            webView.Source = new Uri(ProductConfiguratorStub.LoadStubFile());
                        }
                        catch (Exception exception)
                        {
                            Log.LogError(exception);
                        }
                    });
                };

                // Modal call; it returns only after the window closes and the WebView2 has been
                // disposed.
                window.ShowDialog();

                // Local function, so it can use webView and hostInfoScriptId even though it is
                // declared after ShowDialog. The token is fetched first, then the previous script
                // is removed. The new script is registered before Source is set, because
                // document-creation scripts run only on documents created afterwards.
                async Task LoadProductConfiguratorMfeAsync(ProductFamilySelection selection, string productReferenceKey)
                {
                    string auth = await ProductConfiguratorConfigProvider.GetAuthTokenAsync(selection.AuthProfile);

                    RemoveHostInfoBootstrap();
                    var hostInfoBootstrapId = await webView.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(
                        ProductConfiguratorWebViewRequestService.BuildHostInfoInjectionScript(
                            auth,
                            productReferenceKey,
                            selection.Name,
                            selection.SalesforceEnvironment));
                    RemoveHostInfoBootstrap();
                    hostInfoScriptId = hostInfoBootstrapId;

                    webView.Source = new Uri(selection.MfeUrl);
                }

                // Keeps at most one injection script registered. Without this, each new family
                // load would add another script carrying stale host info.
                void RemoveHostInfoBootstrap()
                {
                    if (hostInfoScriptId is null)
                    {
                        return;
                    }

                    // CoreWebView2 may already be gone during window shutdown; Dispose unregisters scripts in that case.
                    webView.CoreWebView2?.RemoveScriptToExecuteOnDocumentCreated(hostInfoScriptId);
                    hostInfoScriptId = null;
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception);
            }
        }

        /// <summary>
        /// Returns the families from the "families" array in the demo config when that array is
        /// non-empty, and otherwise one built-in fallback family. The lower-case property names are
        /// the keys later read back through JObject.FromObject. A key missing from the config
        /// yields null.
        /// </summary>
        private static object[] GetLiveFamilies()
        {
            var config = ProductConfiguratorConfigProvider.ReadDemoConfig();
            if (config?["families"] is JArray apiFamilies && apiFamilies.Count > 0)
            {
                return apiFamilies.Select(family => (object)new
                {
                    name = family.Value<string>("name"),
                    configurableProductId = family.Value<string>("configurableProductId"),
                    salesforceEnv = family.Value<string>("salesforceEnv"),
                    mfeUrl = family.Value<string>("mfeUrl"),
                    authProfile = family.Value<string>("authProfile"),
                }).ToArray();
            }

            return new object[]
            {
                new
                {
                    name = "Sample Luminaires",
                    configurableProductId = "ABIWChIwMXRPdjAwMDAwVm42MHRJQUISAA==",
                    mfeUrl = "https://product-configurator.example/product-configuration",
                    authProfile = "qa",
                    salesforceEnv = string.Empty,
                },
            };
        }

        /// <summary>
        /// Builds the selection used when an item already has a product reference key:
        /// the first family from the demo config, or the built-in fallback family.
        /// </summary>
        private static ProductFamilySelection GetDefaultFamilySelection()
        {
            // Index 0 always exists, because both paths of GetLiveFamilies return at least one
            // family. Only the product id is coalesced to an empty string.
            var family = JObject.FromObject(GetLiveFamilies()[0]);
            return new ProductFamilySelection(
                family.Value<string>("configurableProductId") ?? string.Empty,
                family.Value<string>("salesforceEnv"),
                family.Value<string>("name"),
                family.Value<string>("mfeUrl"),
                family.Value<string>("authProfile"));
        }

        /// <summary>
        /// Resolves the family picked in the configurator to the family offered by the host,
        /// so that the MFE URL and auth profile come from the host's own family list.
        /// </summary>
        private static ProductFamilySelection? FindLiveFamilySelection(ProductFamilySelection selection)
        {
            // Matching is ordinal and case-sensitive. For example, with families A and B both
            // having id 1, a selection (id 1, name B) gives B, (id 1, name C) gives A, and id 2
            // gives null, so the FamilySelected handler does nothing.
            var candidates = GetLiveFamilies()
                .Select(f => JObject.FromObject(f))
                .Where(f => string.Equals(f.Value<string>("configurableProductId"), selection.ConfigurableProductId, StringComparison.Ordinal))
                .ToList();
            var family = candidates.FirstOrDefault(f => string.Equals(f.Value<string>("name"), selection.Name, StringComparison.Ordinal))
                         ?? candidates.FirstOrDefault();
            if (family is null)
            {
                return null;
            }

            return new ProductFamilySelection(
                family.Value<string>("configurableProductId") ?? string.Empty,
                family.Value<string>("salesforceEnv"),
                family.Value<string>("name"),
                family.Value<string>("mfeUrl"),
                family.Value<string>("authProfile"));
        }

        /// <summary>
        /// Returns true only when the fixture and the response properties are present and any
        /// requested type change is allowed.
        /// </summary>
        private bool ApplyConfiguredProduct(
            FixtureModelView fixtureModelView,
            TranslateToDesignerResponse response)
        {
            if (fixtureModelView?.Fixture is null || response?.Properties is null)
                return false;

            var fixtureProductTypeProp = response.Properties.FirstOrDefault(p => p.Name == "FixtureProductType");
            if (fixtureProductTypeProp is not null &&
                SmartLampFixtureType.ParseFromName(fixtureProductTypeProp.Value, out var newType))
            {
                // If the type change is refused, the method returns before any other property is
                // touched, so the fixture is left unchanged. A missing or unparsable type property
                // is skipped and does not block the rest.
                if (eph.CanUpdateFixtureType(fixtureModelView, newType))
                {
                    fixtureModelView.FixtureProductType = newType;
                }
                else
                {
                    return false;
                }
            }

            var loadTypeProp = response.Properties.FirstOrDefault(p => p.Name == "LoadType");
            // The parse ignores case. An unknown load type leaves the current value in place.
            if (loadTypeProp is not null &&
                Enum.TryParse<LoadType>(loadTypeProp.Value, ignoreCase: true, out var loadType))
            {
                fixtureModelView.LoadType = loadType;
            }
            var manufacturerModelProp = response.Properties.FirstOrDefault(p => p.Name == "ManufacturerModel");
            // Blank or whitespace values keep the existing model; the description below follows
            // the same rule.
            if (!string.IsNullOrWhiteSpace(manufacturerModelProp?.Value))
            {
                fixtureModelView.ManufacturerModel = manufacturerModelProp.Value;
            }

            var fixtureDescriptionProp = response.Properties.FirstOrDefault(p => p.Name == "FixtureDescription");
            if (!string.IsNullOrWhiteSpace(fixtureDescriptionProp?.Value))
            {
                fixtureModelView.FixtureDescription = fixtureDescriptionProp.Value;
            }

            // Expects each property to be a UIDesignerTranslatorProperty so that its UIDescription
            // can be listed, one per line. An exception here reaches the ProductConfigured
            // handler, which shows it as an error.
            var summary = string.Join("\n",
                response.Properties.Select(p => $"  {p.Name} = {((UIDesignerTranslatorProperty)p).UIDescription}"));

            MessageDialogService.ShowInformation(
                $"Product configured. Applied to fixture:\n\n{summary}",
                "Product Configurator (demo)");
            return true;
        }

        /// <summary>
        /// Every request-service handler routes through the application dispatcher, so WebView2 and
        /// model-view changes happen on the UI thread.
        /// </summary>
        private void RunOnUIThread(Action action) =>
            UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, action);
    }
}
