using Belridor.Gulliver.QuantumResi.Design.Loads.ProductConfiguration;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>The product configurator's messages, as the loads screen's request handler joins the page to the service.</summary>
public class DesignTests
{
    [Fact]
    public void TheConfiguratorPageIsToldTheFamiliesWhenReadyAndReportsTheChosenOneAndRefusesOthers()
    {
        var service = new ProductConfiguratorWebViewRequestService();
        var hostMessages = new List<string>();
        var selections = new List<ProductFamilySelection>();
        service.MfeReady += (_, _) => hostMessages.Add(ProductConfiguratorWebViewRequestService.BuildHostInfoMessage(new[] { new { id = "fam-1", name = "Downlights" } }));
        service.FamilySelected += (_, selection) => selections.Add(selection);

        service.ProcessRequest("""{"type":"PRODUCT_CONFIGURATION_MFE_READY"}""");
        service.ProcessRequest("""{"type":"PRODUCT_FAMILY_SELECTED","payload":{"configurableProductId":"fam-1","salesforceEnv":"uat","name":"Downlights","mfeUrl":"http://127.0.0.1/mfe","authProfile":"Demo"}}""");

        Assert.Equal("""{"type":"PRODUCT_CONFIGURATION_HOST_INFO","payload":{"liveFamilies":[{"id":"fam-1","name":"Downlights"}]}}""", Assert.Single(hostMessages));
        Assert.Equal(new ProductFamilySelection("fam-1", "uat", "Downlights", "http://127.0.0.1/mfe", "Demo"), Assert.Single(selections));
        // The page's context carries the token and key as script strings, their quotes escaped.
        Assert.Contains("accessToken: 'to\\'ken'", ProductConfiguratorWebViewRequestService.BuildHostInfoInjectionScript("to'ken", "prk-1"));

        // Refused: text that is no JSON, a family without its id, a message of no known type.
        service.ProcessRequest("not json");
        service.ProcessRequest("""{"type":"PRODUCT_FAMILY_SELECTED","payload":{"name":"Downlights"}}""");
        service.ProcessRequest("""{"type":"UNKNOWN"}""");
        Assert.Single(hostMessages);
        Assert.Single(selections);
    }
}
