/*
 * Deserializes a struct spec with Json.NET and checks that the list of optional fields under the
 * PCDesigner exceptions takes part in equality, with field names matched regardless of case.
 */
using Belridor.PCDesigner.DomainSpecificationParser.Spec.Struct;
using Newtonsoft.Json;
using Xunit;

namespace Belridor.PCDesigner.DomainSpecificationParser.Tests;

/// <summary>Struct specs that differ only in their optional fields.</summary>
public class StructSpecEqualityTests
{
    /// <summary>
    /// Only End is listed as optional, and the test swaps that entry.
    /// </summary>
    private const string Span = @"{ ""Name"": ""Span"", ""Docs"": """",
  ""Fields"": { ""Start"": { ""Docs"": """", ""Type"": ""uint32"" }, ""End"": { ""Docs"": """", ""Type"": ""uint32"" } },
  ""Exceptions"": { ""ConfigDB"": { ""NoPrefix"": [ ] }, ""PCDesigner"": { ""NoPrefix"": [ ], ""IsOptional"": [ ""End"" ] } } }";

    [Fact]
    public void AStructSpecWithAnotherOptionalFieldIsNotEqual()
    {
        var spec = JsonConvert.DeserializeObject<StructSpec>(Span);

        // "END" names the same field as "End".
        Assert.Equal(spec, JsonConvert.DeserializeObject<StructSpec>(Span.Replace(@"[ ""End"" ]", @"[ ""END"" ]")));
        // Making Start optional instead of End changes the spec.
        Assert.NotEqual(spec, JsonConvert.DeserializeObject<StructSpec>(Span.Replace(@"[ ""End"" ]", @"[ ""Start"" ]")));
    }
}
