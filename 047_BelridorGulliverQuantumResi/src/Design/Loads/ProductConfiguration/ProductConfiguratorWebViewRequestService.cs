/*
 * Receives JSON messages posted from the embedded configurator page, sends each to a host event
 * according to its type field, and builds the two strings the host gives the page.
 * BuildHostInfoInjectionScript has to run before the page's own script. It creates the context
 * object and wraps the page-to-host event so that every invoke is also posted back over the
 * WebView2 channel into ProcessRequest. BuildHostInfoMessage builds the follow-up message that
 * lists the families to offer. A SAVED message stores its key in LastProductReferenceKey and goes
 * through ExpandPRKAndNotifyClient, which raises ProductConfigured with the built product.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.WebViewCommunication;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.ProductConfiguration;

/// <summary>
/// Bridges the Salesforce commerce Product Configurator microfrontend ("MFE")
/// to LAP. The MFE is embedded in a WebView2. The host injects
/// <c>window.logikProductConfigurationContext</c>
/// (<c>hostCommunicationEvent</c> / <c>mfeCommunicationEvent</c>) before the MFE
/// script loads, and forwards the communication events over
/// <c>window.chrome.webview.postMessage</c>.
///
/// The event contract:
/// <list type="bullet">
///   <item><description>
///     The MFE sends <c>PRODUCT_CONFIGURATION_MFE_READY</c> once mounted.
///   </description></item>
///   <item><description>
///     The MFE sends <c>SAVED</c> when the user saves, with the product
///     reference key as <c>payload</c>. The bridge turns the key into a
///     product and hands it to LAP.
///   </description></item>
///   <item><description>
///     The MFE sends <c>CLOSE</c>, <c>ERROR</c> and <c>PRODUCT_FAMILY_SELECTED</c>.
///   </description></item>
/// </list>
/// </summary>
[BelridorLogging]
public class ProductConfiguratorWebViewRequestService : IWebViewRequestService
{
    /// <summary>
    /// Raised by SendResponse with the text it was given; this class never raises it for incoming
    /// messages.
    /// </summary>
    public event EventHandler<string>? ResponseCreated;

    /// <summary>
    /// Raised by HandleSourceChanged with the new URL, passed on unchanged.
    /// </summary>
    public event EventHandler<string>? SourceUrlSet;

    /// <summary>
    /// Raised once a saved product reference key has been turned into a
    /// product to add to the project.
    /// </summary>
    public event EventHandler<TranslateToDesignerResponse>? ProductConfigured;

    /// <summary>
    /// Raised when the MFE sends <c>PRODUCT_CONFIGURATION_MFE_READY</c>.
    /// </summary>
    public event EventHandler? MfeReady;

    /// <summary>
    /// Raised when the MFE sends <c>CLOSE</c>.
    /// </summary>
    public event EventHandler? CloseRequested;

    /// <summary>
    /// Raised when the MFE sends <c>PRODUCT_FAMILY_SELECTED</c>, i.e. the user has
    /// picked a product family. <see cref="ProductFamilySelection"/>
    /// carries everything LAP needs to fetch that family's dynamic MFE.
    /// </summary>
    public event EventHandler<ProductFamilySelection>? FamilySelected;

    /// <summary>The most recent product reference key the MFE reported as saved.</summary>
    public string? LastProductReferenceKey { get; private set; }

    /// <summary>
    /// Returns the message unchanged, so logged messages are not shortened or masked here.
    /// </summary>
    public string GetFilteredLogMessage(string message) => message;

    /// <summary>
    /// Messages arriving from the MFE over <c>window.chrome.webview.postMessage</c>:
    /// <c>PRODUCT_CONFIGURATION_MFE_READY</c>, <c>CLOSE</c>, <c>SAVED</c>,
    /// <c>PRODUCT_FAMILY_SELECTED</c>, plus <c>ERROR</c>, which is only logged.
    /// </summary>
    public void ProcessRequest(string request)
    {
        // Null, empty or whitespace-only messages are dropped with no log entry.
        if (string.IsNullOrWhiteSpace(request))
        {
            return;
        }

        JObject message;
        try
        {
            // Malformed JSON throws a JsonException. It is logged together with the raw text and
            // the message is ignored, so one bad post never reaches the switch.
            message = JObject.Parse(request);
        }
        catch (JsonException ex)
        {
            Log.LogWarning(ex, "ProductConfigurator | Could not parse web message: {Message}", request);
            return;
        }

        // A missing or non-string type gives null. That matches no case, so messages of unknown or
        // missing type are ignored without logging.
        var type = message.Value<string>("type");
        // The payload stays a raw token because its shape depends on the type: a plain string for
        // SAVED, an object for PRODUCT_FAMILY_SELECTED, and anything for ERROR.
        var payload = message["payload"];

        switch (type)
        {
            case MessageTypeMfeReady:
                MfeReady?.Invoke(this, EventArgs.Empty);
                break;
            case BridgeMessageTypeClose:
                CloseRequested?.Invoke(this, EventArgs.Empty);
                break;
            case BridgeMessageTypeSaved:
                // SAVED expects the payload to be the key itself, for example
                // {"type":"SAVED","payload":"K1"} gives "K1". A missing payload or an empty string
                // is logged and changes nothing.
                var productReferenceKey = payload?.Value<string>();
                if (string.IsNullOrEmpty(productReferenceKey))
                {
                    Log.LogWarning("ProductConfigurator | Bridge SAVED message had no configuration id");
                    break;
                }

                // The key is stored before expansion starts, so LastProductReferenceKey holds it
                // even if ExpandPRKAndNotifyClient later fails and logs.
                LastProductReferenceKey = productReferenceKey;
                ExpandPRKAndNotifyClient(productReferenceKey);
                break;
            case BridgeMessageTypeError:
                // ERROR raises no event. The payload is written to the log in its JSON text form,
                // or as null when absent.
                Log.LogWarning("ProductConfigurator | MFE reported an error: {Error}", payload?.ToString());
                break;
            case MessageTypeFamilySelected:
                // A family selection without a payload is dropped silently. Unlike a missing
                // configurableProductId, it is not logged.
                if (payload == null)
                {
                    break;
                }

                // Only configurableProductId is required. The other four fields are read by name
                // and may be null in the raised ProductFamilySelection; for example, a payload
                // with just configurableProductId "P1" gives ("P1", null, null, null, null).
                var configurableProductId = payload.Value<string>("configurableProductId");
                if (string.IsNullOrEmpty(configurableProductId))
                {
                    Log.LogWarning("ProductConfigurator | FAMILY_SELECTED message had no configurableProductId");
                    break;
                }

                FamilySelected?.Invoke(this, new ProductFamilySelection(
                    configurableProductId,
                    payload.Value<string>("salesforceEnv"),
                    payload.Value<string>("name"),
                    payload.Value<string>("mfeUrl"),
                    payload.Value<string>("authProfile")));
                break;
        }
    }

    public void SendResponse(string response)
    {
        // Raises ResponseCreated with the given text and nothing else; any null handling or
        // delivery depends on the subscriber.
        ResponseCreated?.Invoke(this, response);
    }

    public void HandleSourceChanged(string newSourceUrl)
    {
        // Raises SourceUrlSet with the given URL and nothing else.
        SourceUrlSet?.Invoke(this, newSourceUrl);
    }

    /// <summary>
    /// Builds the script the host injects before the MFE loads. The MFE reads the global as
    /// <c>window.logikProductConfigurationContext</c>, then communicates to / from the host by
    /// calling <c>invoke</c> / <c>subscribe</c> on the event wrapper objects, where
    /// <c>hostCommunicationEvent</c> sends from LAP to the MFE and
    /// <c>mfeCommunicationEvent</c> sends from the MFE to LAP. Forwarding the MFE's
    /// <c>invoke</c> calls over the WebView2 <c>window.chrome.webview.postMessage</c>
    /// channel is what delivers them to <see cref="ProcessRequest"/>.
    /// </summary>
    /// <param name="accessToken">
    /// The access token the MFE authenticates with, passed through unchanged.
    /// </param>
    /// <param name="productReferenceKey">
    /// The product reference key the MFE opens with.
    /// </param>
    /// <param name="title">Optional product title parameter the MFE also accepts.</param>
    /// <param name="salesforceEnvironment">
    /// The Salesforce environment, mirrored into the MFE's <c>SALESFORCE_ENV_KEY</c>
    /// localStorage key prior to load. When empty, the key is removed.
    /// </param>
    public static string BuildHostInfoInjectionScript(string accessToken, string? productReferenceKey,
        string? title = null, string? salesforceEnvironment = null)
    {
        // SALESFORCE_ENV_KEY is cleared rather than defaulted so a run never
        // inherits a previous run's environment.
        var salesforceEnvironmentScript = string.IsNullOrWhiteSpace(salesforceEnvironment)
            ? @"
  try { window.localStorage.removeItem('SALESFORCE_ENV_KEY'); } catch (e) { }"
            : $@"
  try {{ window.localStorage.setItem('SALESFORCE_ENV_KEY', JSON.stringify('{eps(salesforceEnvironment)}')); }} catch (e) {{ }}";

        // The wrapper returns early if its window flag is already set, so running it a second time
        // in the same page keeps the existing context and events. makeEvent holds a single
        // callback: subscribe replaces any earlier one, and invoke swallows callback exceptions.
        // The page-to-host invoke first calls the local subscriber and then posts only type and
        // payload, as JSON, to the WebView2 channel, which is the shape ProcessRequest parses.
        // Each text value passes through eps because it sits inside single quotes. The environment
        // value is additionally wrapped in JSON.stringify, so localStorage holds it as a quoted
        // JSON string.
        return $@"(function () {{
  if (window.__belridorProductConfiguratorInjected) {{ return; }}
  window.__belridorProductConfiguratorInjected = true;{salesforceEnvironmentScript}
  function makeEvent() {{
    var cb = null;
    return {{
      subscribe: function (f) {{ cb = f; }},
      invoke: function (m) {{ if (cb) {{ try {{ cb(m); }} catch (e) {{ }} }} }}
    }};
  }}
  var hostEvent = makeEvent();
  var mfeEvent = makeEvent();
  var baseInvoke = mfeEvent.invoke;
  mfeEvent.invoke = function (m) {{
    baseInvoke(m);
    try {{
      if (window.chrome && window.chrome.webview) {{
        window.chrome.webview.postMessage(JSON.stringify({{ type: m && m.type, payload: m && m.payload }}));
      }}
    }} catch (e) {{ }}
  }};
  window.__belridorHostCommunicationEvent = hostEvent;
  window.logikProductConfigurationContext = {{
    accessToken: '{eps(accessToken)}',
    isReadOnly: false,
    locale: 'en-US',
    productInfo: {{  productReferenceKey:'{eps(productReferenceKey)}', title: '{eps(title)}' }},
    hostCommunicationEvent: hostEvent,
    mfeCommunicationEvent: mfeEvent
  }};
}})();";
    }

    /// <summary>
    /// Builds the <c>PRODUCT_CONFIGURATION_HOST_INFO</c> message the MFE consumes.
    /// </summary>
    /// <param name="liveFamilies">
    /// Product families LAP offers to the MFE, serialized as given.
    /// </param>
    public static string BuildHostInfoMessage(object? liveFamilies = null)
    {
        // Anonymous types keep the property names exactly as written, giving the lower-case type
        // and payload keys that the page reads.
        var payload = new
        {
            type = "PRODUCT_CONFIGURATION_HOST_INFO",
            payload = new
            {
                liveFamilies = liveFamilies
            }
        };

        // With no families the result is
        // {"type":"PRODUCT_CONFIGURATION_HOST_INFO","payload":{"liveFamilies":null}}. The stub
        // page treats that null as an empty list and shows no cards.
        return JsonConvert.SerializeObject(payload);
    }

    /// <summary>
    /// Model numbers a configured product is picked from, by project location.
    /// </summary>
    private static readonly List<ModelOption> PossibleModelOptions = new List<ModelOption>
    {
        new ModelOption(
            ModelNumber: "OT--T1LC-D",
            Description: "Orluna Luminaire",
            LocationAvailability: LocationAvailability.International),
        new ModelOption(
            ModelNumber: "OT--T1LC-ST",
            Description: "Orluna Surface & Track",
            LocationAvailability: LocationAvailability.International),
        new ModelOption(
            ModelNumber: "OT--T1LC-L",
            Description: "Orluna Linear",
            LocationAvailability: LocationAvailability.International),
        new ModelOption(
            ModelNumber: "CM-DE[12]OTT1",
            Description: "Orluna Downlights",
            LocationAvailability: LocationAvailability.Domestic),
        new ModelOption(
            ModelNumber: "CM-CE[12]OTT1",
            Description: "Orluna Cylinder",
            LocationAvailability: LocationAvailability.Domestic),
        new ModelOption(
            ModelNumber: "UN-PE1OTT1",
            Description: "Orluna Pathlights",
            LocationAvailability: LocationAvailability.Domestic),
        new ModelOption(
            ModelNumber: "UN-DE[12][AFW]",
            Description: "Orluna Downlight Trim",
            LocationAvailability: LocationAvailability.Domestic)
    };

    /// <summary>
    /// Builds a product for a saved product reference key from a model option that
    /// fits the project's location and raises <see cref="ProductConfigured"/> with it.
    /// </summary>
    private void ExpandPRKAndNotifyClient(string productReferenceKey)
    {
        try
        {
            const int lowestProductFamilyId = 1;

            // Only the options whose LocationAvailability matches the project's location are
            // candidates. The lazy Where is enumerated twice below, once by Count and once by
            // ElementAt.
            var possibleModelNumbers = ProjectModelView.Instance.IsInternationalLocation
            ? PossibleModelOptions.Where(model => model.LocationAvailability == LocationAvailability.International)
            : PossibleModelOptions.Where(model => model.LocationAvailability == LocationAvailability.Domestic);
            var random = new Random();
            // Random.Next(n) returns 0 to n - 1, which is always a valid index for ElementAt. With
            // no matching options, Next(0) returns 0 and ElementAt throws; the catch below logs
            // that together with the key.
            var chosenOption = possibleModelNumbers.ElementAt(random.Next(possibleModelNumbers.Count()));

            //Build the TranslatorResponse here with hard coded values
            var polarisProductAssign = new TranslateToDesignerResponse
            {

                DesignerProductFamilyId= lowestProductFamilyId,
                Properties = new List<DesignerTranslatorProperty>
                {
                    new UIDesignerTranslatorProperty
                    {
                        // Each property is matched by its Name string. ManufacturerModel and
                        // FixtureDescription use the option's text both as the value and as the
                        // display text.
                        Name = "ManufacturerModel",
                        Value = chosenOption.ModelNumber,
                        UIDescription = chosenOption.ModelNumber,
                    },
                     new UIDesignerTranslatorProperty
                    {
                        Name = "FixtureDescription",
                        Value = chosenOption.Description,
                        UIDescription = chosenOption.Description
                    },
                    new UIDesignerTranslatorProperty
                    {
                        Name = "LoadType",
                        Value = LoadType.LitecoreFixture.ToString(),
                        UIDescription = BelridorEnum.GetValueString(LoadType.LitecoreFixture),
                    },
                    
                    new UIDesignerTranslatorProperty
                    {
                        Name = "FixtureProductType",
                        Value = SmartLampFixtureType.OrlunaFixture.ToString(),
                        UIDescription =  SmartLampFixtureType.OrlunaFixture.Description
                    }
                }
            };

            // Raised only when the whole build succeeded. Exceptions thrown by subscribers are
            // also caught below and logged as a failed expansion.
            ProductConfigured?.Invoke(this,polarisProductAssign);
        }
        catch (Exception ex)
        {
            // Failures are logged and not rethrown, so one bad key never stops ProcessRequest from
            // handling later messages.
            Log.LogError(ex,
                "ProductConfigurator | Failed to expand product_reference_key {Key}",
                productReferenceKey);
        }
    }

    private static ILogger<ProductConfiguratorWebViewRequestService> Log => BelridorLogging<ProductConfiguratorWebViewRequestService>.Log;

    /// <summary>
    /// These values must match the type strings the page posts exactly, because the switch compares
    /// them case-sensitively.
    /// </summary>
    private const string BridgeMessageTypeSaved = "SAVED";
    private const string BridgeMessageTypeClose = "CLOSE";
    private const string BridgeMessageTypeError = "ERROR";

    /// <summary>The MFE's "I'm ready" handshake, sent after it mounts.</summary>
    private const string MessageTypeMfeReady = "PRODUCT_CONFIGURATION_MFE_READY";

    /// <summary>
    /// The MFE's "the user picked one of the products LAP offered" message.
    /// </summary>
    private const string MessageTypeFamilySelected = "PRODUCT_FAMILY_SELECTED";

    /// <summary>
    /// Escapes a value for embedding inside a single-quoted JavaScript string literal.
    /// <see langword="null"/> collapses to an empty string (emitted literally as
    /// <c>''</c>, rather than the bare <c>null</c> token).
    /// </summary>
    internal static string eps(string value)
    {
        // Backslashes are doubled before quotes are escaped, so the backslash added in front of
        // each quote is not doubled again. For example, it's becomes it\'s and a\b becomes a\\b.
        // Only these two characters are changed.
        return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
    }
}
