/*
 * Stand-in for the cloud shade validation service, which cannot be had here. It listens on loopback
 * and answers the calls that 029's ShadeValidationServiceManager makes, written from that caller, in
 * the data-contract JSON that caller reads: zoomer/defaultProductModel/{product} gives the product
 * model it was given (width and height ranges, the fabrics it offers), zoomer/zoom checks a shade's
 * selections against that model (Width and Height within range, the first number of a list such as
 * [50,0,0] being the size; Fabric one it offers) and answers Valid, or Invalid with one error per
 * failing feature; Ping returns the text it was sent. An unknown product is 404 for the model and
 * an Invalid answer for a check. Every call serves only a user signed in at the sign-in stand-in.
 */
using System.Globalization;
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace CloudServices
{
    /// <summary>A fabric that a shade product model offers.</summary>
    public sealed record ShadeFabric(string ModelNumber, string FamilyName, string Openness, string Color, bool Popular);

    /// <summary>A shade product model: its width and height ranges and the fabrics it offers.</summary>
    public sealed record ShadeProductModel(string Product, double MinWidth, double MaxWidth, double MinHeight, double MaxHeight, params ShadeFabric[] Fabrics);

    public sealed class ShadeValidationServiceStandIn : SignedInHttpService
    {
        // The data-contract type names of the feature classes the caller's FeatureBase knows;
        // the generic one carries the serializer's hash of its type argument's namespace.
        private const string RangeFeatureType = "DoubleRangeFeature:#Belridor.Common.DTO";
        private const string FabricFeatureType = "OptionFeatureOfFabricDs9CCYe8:#Belridor.Common.DTO";
        private const string DefaultProductModel = "zoomer/defaultProductModel/";

        private readonly Dictionary<string, ShadeProductModel> models;

        /// <summary>Starts the service with the product models it knows.</summary>
        public ShadeValidationServiceStandIn(SignInServiceStandIn signInService, params ShadeProductModel[] models)
            : base(signInService)
        {
            this.models = models.ToDictionary(m => m.Product);
        }

        protected override void Answer(HttpListenerContext context)
        {
            if (RefusedUnsignedIn(context))
            {
                return;
            }

            string path = context.Request.Url.AbsolutePath.Trim('/');
            if (path == "Ping")
            {
                Write(context, 200, ReadBody(context));
            }
            else if (path == "zoomer/zoom")
            {
                Write(context, 200, Check(ReadBody(context)));
            }
            else if (path.StartsWith(DefaultProductModel) && models.TryGetValue(path[DefaultProductModel.Length..], out ShadeProductModel model))
            {
                Write(context, 200, new JsonObject { ["Product"] = model.Product, ["ConfigurationStatus"] = "Valid", ["Features"] = Features(model) });
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        private JsonObject Check(JsonNode input)
        {
            string product = (string)input["Product"];
            var selections = (input["Selections"]?.AsArray() ?? new JsonArray()).ToDictionary(s => (string)s["Key"], s => (string)s["Value"]);
            var errors = new JsonArray();
            if (!models.TryGetValue(product ?? "", out ShadeProductModel model))
            {
                errors.Add(Error("Product", $"{product} is not a product this service knows"));
            }
            else
            {
                CheckRange(errors, selections, "Width", model.MinWidth, model.MaxWidth);
                CheckRange(errors, selections, "Height", model.MinHeight, model.MaxHeight);
                if (selections.TryGetValue("Fabric", out string fabric) && !model.Fabrics.Any(f => f.ModelNumber == fabric))
                {
                    errors.Add(Error("Fabric", $"{product} is not offered in fabric {fabric}"));
                }
            }

            return new JsonObject { ["Product"] = product, ["ConfigurationStatus"] = errors.Count == 0 ? "Valid" : "Invalid", ["Errors"] = errors };
        }

        private static void CheckRange(JsonArray errors, Dictionary<string, string> selections, string feature, double min, double max)
        {
            if (!selections.TryGetValue(feature, out string text))
            {
                return;
            }

            Match number = Regex.Match(text ?? "", @"-?\d+(\.\d+)?");
            double size = number.Success ? double.Parse(number.Value, CultureInfo.InvariantCulture) : double.NaN;
            if (!(size >= min && size <= max))
            {
                errors.Add(Error(feature, $"{feature} {text} is outside {min} to {max}"));
            }
        }

        private static JsonObject Error(string feature, string message) => new() { ["FeatureName"] = feature, ["Message"] = message, ["Type"] = 0 };

        private static JsonArray Features(ShadeProductModel model)
        {
            var fabrics = new JsonArray(model.Fabrics.Select(f => (JsonNode)new JsonObject
            {
                ["Key"] = f.ModelNumber,
                ["Value"] = new JsonObject { ["Id"] = f.ModelNumber, ["BelridorFamilyName"] = f.FamilyName, ["FabricColor"] = f.Color, ["OpennessFactor"] = f.Openness, ["PopularFabrics"] = f.Popular },
            }).ToArray());
            return new JsonArray(
                Feature("Width", new JsonObject { ["__type"] = RangeFeatureType, ["IsDependent"] = false, ["From"] = model.MinWidth, ["To"] = model.MaxWidth }),
                Feature("Height", new JsonObject { ["__type"] = RangeFeatureType, ["IsDependent"] = false, ["From"] = model.MinHeight, ["To"] = model.MaxHeight }),
                Feature("Fabric", new JsonObject { ["__type"] = FabricFeatureType, ["IsDependent"] = false, ["Options"] = fabrics }));
        }

        private static JsonObject Feature(string name, JsonObject value) => new() { ["Key"] = name, ["Value"] = value };
    }
}
