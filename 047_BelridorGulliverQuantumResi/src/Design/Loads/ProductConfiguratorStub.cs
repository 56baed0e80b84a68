/*
 * Serves a minimal local page that follows the same message contract as the real configurator, so
 * the host flow can run without it. LoadStubFile writes the page to the temp folder and returns
 * its file URL. The page's script announces readiness, waits for the host-info message, draws one
 * card for each live family and posts the clicked family back. Its messages use the same type and
 * payload shape that ProductConfiguratorWebViewRequestService.ProcessRequest parses, so they raise
 * MfeReady and FamilySelected there.
 */
using System;
using System.IO;

namespace Belridor.Gulliver.QuantumResi.Design.Loads;

/// <summary>
/// A local stub page for the product configurator host, following the MFE's
/// message contract:
/// (i) on load it sends <c>PRODUCT_CONFIGURATION_MFE_READY</c>;
/// (ii) on <c>PRODUCT_CONFIGURATION_HOST_INFO</c> it renders one card per entry of
/// <c>payload.liveFamilies</c>;
/// (iii) clicking a card sends <c>PRODUCT_FAMILY_SELECTED</c> with that entry.
/// </summary>
public static class ProductConfiguratorStub
{
    /// <summary>
    /// Writes the stub page to a local file and returns its <c>file://</c> URL for the
    /// product configurator WebView to load.
    /// </summary>
    public static string LoadStubFile()
    {
        // A fixed file name in the user's temp folder, so each call overwrites the page written by
        // the previous call.
        string path = Path.Combine(
            Path.GetTempPath(),
            "belridor-product-configurator-stub.html");
        File.WriteAllText(path, Html);
        return new Uri(path).AbsoluteUri;
    }

    /// <summary>
    /// send posts to the WebView2 channel and also to a parent frame when the page is framed, and
    /// leaves out payload when none is given. Each host-info message clears and redraws the grid.
    /// Non-JSON text and other types are ignored, and a missing liveFamilies becomes an empty list.
    /// A card id comes from the lower-cased name with runs of other characters turned into dashes,
    /// so "Down Light 2" gives live-family-down-light-2. Clicking a card posts the whole family
    /// object as payload. The ready message is sent last, after both listeners are attached, so a
    /// prompt host reply is not missed.
    /// </summary>
    private const string Html =
        """

        <meta charset='utf-8'>
        <title>Product Configurator</title>
        <style>
          body { font: 15px system-ui, sans-serif; margin: 0; background: #f5f5f7; color: #1d1d1f; }
          header { padding: 16px 20px; background: #fff; border-bottom: 1px solid #e0e0e0; }
          header h1 { margin: 0; font-size: 17px; }
          header p { margin: 4px 0 0; color: #6e6e73; font-size: 13px; }
          .grid { display: grid; grid-template-columns: repeat(auto-fill, minmax(200px, 1fr)); gap: 12px; padding: 8px 20px 20px; }
          .card { background: #fff; border: 1px solid #e0e0e0; border-radius: 10px; padding: 14px; cursor: pointer; }
          .card:hover { box-shadow: 0 3px 12px rgba(0,0,0,.1); }
          .live-card { border-color: #0071e3; }
          .family { font-size: 12px; text-transform: uppercase; letter-spacing: .04em; color: #0071e3; }
          .name { font-weight: 600; margin: 6px 0 2px; }
          .model { font-family: ui-monospace, monospace; font-size: 12px; color: #6e6e73; }
          .section { margin: 14px 20px 0; font-size: 13px; font-weight: 600; color: #6e6e73; text-transform: uppercase; letter-spacing: .05em; }
        </style>
        <header>
          <h1>Product Configurator</h1>
        </header>
        <div class='section'>Select a Product</div>
        <div id='picker'>
          <div class='grid' id='liveGrid'></div>
        </div>
        <script>
          function send(type, payload) {
            var msg = JSON.stringify(payload === undefined ? { type: type } : { type: type, payload: payload });
            if (window.chrome && window.chrome.webview) { window.chrome.webview.postMessage(msg); }
            if (window.parent && window.parent !== window) { window.parent.postMessage(msg, '*'); }
          }

          var LIVE_FAMILIES = [];
          function renderLive() {
            var grid = document.getElementById('liveGrid');
            grid.innerHTML = '';
            LIVE_FAMILIES.forEach(function (f) {
              var el = document.createElement('div');
              el.className = 'card live-card';
              el.id = 'live-family-' + (f.name || '').toLowerCase().replace(/[^a-z0-9]+/g, '-');
              el.setAttribute('role', 'button');
              el.setAttribute('aria-label', 'Configure live ' + (f.name || ''));
              el.tabIndex = 0;
              var familyEl = document.createElement('div');
              familyEl.className = 'family';
              familyEl.textContent = 'Live';
              var nameEl = document.createElement('div');
              nameEl.className = 'name';
              nameEl.textContent = f.name || '';
              el.appendChild(familyEl);
              el.appendChild(nameEl);
              el.onclick = function () { send('PRODUCT_FAMILY_SELECTED', f); };
              grid.appendChild(el);
            });
          }
         
          function onHostMessage(raw) {
            var data; try { data = JSON.parse(raw); } catch (e) { return; }
            if (data.type !== 'PRODUCT_CONFIGURATION_HOST_INFO') { return; }
            var info = data.payload || {};
            LIVE_FAMILIES = info.liveFamilies || [];
            renderLive();
          }
          if (window.chrome && window.chrome.webview) 
          { 
            window.chrome.webview.addEventListener('message', function (e) 
            { 
              onHostMessage(e.data); 
            }); 
          }
          window.addEventListener('message', function (e) {
            if (window.parent === window || e.source !== window.parent) { return; }
            onHostMessage(e.data);
          });
          send('PRODUCT_CONFIGURATION_MFE_READY');
        </script>

        """;
}
