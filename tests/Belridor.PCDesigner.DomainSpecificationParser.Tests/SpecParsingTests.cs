/*
 * Deserializes domain-object and tagged-union specs with Json.NET and checks what the spec types
 * make of them. Names, relationship and attribute keys, allowable types and type names come out in
 * lower case, and omitted flags get defaults. Two specs compare equal when they differ only in key
 * order or case. Component names under ComponentSpecific keep their case, and a spec naming two
 * entries that differ only in case is refused.
 */
using Belridor.PCDesigner.DomainSpecificationParser.Spec.DomainObject;
using Belridor.PCDesigner.DomainSpecificationParser.Spec.TaggedUnion;
using Newtonsoft.Json;
using Xunit;

namespace Belridor.PCDesigner.DomainSpecificationParser.Tests;

public class SpecParsingTests
{
    /// <summary>
    /// The leading // line shows that the parser accepts comments in spec files.
    /// </summary>
    private const string Zone = @"
// A zone, as a domain-spec file writes it.
{
  ""Name"": ""Zone"",
  ""Docs"": ""Loads controlled together."",
  ""ObjectType"": 15,
  ""Relationships"": { ""Parent"": { ""Docs"": ""Holder."", ""AllowableTypes"": [ ""Room"", ""Area"" ] } },
  ""Attributes"": { ""Sort Order"": { ""Docs"": ""Order."", ""Type"": ""UInt32"", ""Default"": { ""Source"": ""code_fixed"" } } },
  ""Exceptions"": { ""ConfigDB"": { ""MissingRelationshipType"": [ ""Parent"" ] } },
  ""ComponentSpecific"": { ""PCDesigner"": { ""UsesObject"": true } }
}";

    // The same zone with its keys in another order and case.
    private const string SameZone = @"{
  ""componentSpecific"": { ""PCDesigner"": { ""usesObject"": true } },
  ""exceptions"": { ""configDB"": { ""missingRelationshipType"": [ ""PARENT"" ] } },
  ""attributes"": { ""SORT ORDER"": { ""type"": ""uint32"", ""docs"": ""Order."", ""optional"": false, ""default"": { ""source"": ""code_fixed"" } } },
  ""relationships"": { ""parent"": { ""allowableTypes"": [ ""area"", ""ROOM"" ], ""docs"": ""Holder."" } },
  ""objectType"": 15,
  ""docs"": ""Loads controlled together."",
  ""name"": ""ZONE""
}";

    [Fact]
    public void ParsesADomainObjectSpecAndComparesItByValue()
    {
        var spec = JsonConvert.DeserializeObject<DomainObjectSpec>(Zone);

        // "Zone" as written becomes "zone".
        Assert.Equal("zone", spec.Name);
        Assert.Equal(15, spec.ObjectType);
        // Written as Room, Area, returned as area, room.
        Assert.Equal(new[] { "area", "room" }, spec.Relationships["parent"].AllowableTypes);
        // Optional was not written, so it defaults to false.
        Assert.False(spec.Relationships["parent"].Optional);
        Assert.Equal("uint32", spec.Attributes["sort order"].Type);
        Assert.Equal("code_fixed", spec.Attributes["sort order"].Default.Source);
        Assert.True(spec.ComponentSpecific["PCDesigner"].UsesObject);

        // SameZone reverses the key order, changes case and writes optional false explicitly, and
        // still compares equal.
        Assert.Equal(spec, JsonConvert.DeserializeObject<DomainObjectSpec>(SameZone));
        // Docs text takes part in equality.
        Assert.NotEqual(spec, JsonConvert.DeserializeObject<DomainObjectSpec>(Zone.Replace("\"Order.\"", "\"Sort.\"")));
        // One more allowable type, Floor, makes the specs differ.
        Assert.NotEqual(spec, JsonConvert.DeserializeObject<DomainObjectSpec>(Zone.Replace(@"""Area"" ]", @"""Area"", ""Floor"" ]")));
        // Component keys keep their case.
        Assert.NotEqual(spec, JsonConvert.DeserializeObject<DomainObjectSpec>(Zone.Replace("\"PCDesigner\"", "\"pcdesigner\"")));
    }

    [Fact]
    public void FillsUnionFlattenWithTrueWhenTheSpecOmitsIt()
    {
        // ConfigDB has no Flatten entry here.
        var omitted = JsonConvert.DeserializeObject<UnionSpec>(
            @"{ ""Name"": ""Target"", ""Docs"": """", ""OneOf"": { ""Area"": { ""id"": 1, ""Docs"": """", ""Type"": ""uint32"" } }, ""Exceptions"": { ""ConfigDB"": { } } }");
        // Differs from omitted in the case of the name, option key and type, and in writing
        // Flatten as true.
        var explicitTrue = JsonConvert.DeserializeObject<UnionSpec>(
            @"{ ""Name"": ""target"", ""Docs"": """", ""OneOf"": { ""area"": { ""id"": 1, ""Docs"": """", ""Type"": ""UINT32"" } }, ""Exceptions"": { ""ConfigDB"": { ""Flatten"": true } } }");
        // Same as explicitTrue except the option id, 2 instead of 1.
        var otherId = JsonConvert.DeserializeObject<UnionSpec>(
            @"{ ""Name"": ""target"", ""Docs"": """", ""OneOf"": { ""area"": { ""id"": 2, ""Docs"": """", ""Type"": ""uint32"" } }, ""Exceptions"": { ""ConfigDB"": { ""Flatten"": true } } }");

        Assert.True(omitted.Exceptions.ConfigDB.Flatten);
        Assert.Equal(omitted, explicitTrue);
        Assert.NotEqual(omitted, otherId);
    }

    [Fact]
    public void RefusesNamesThatDifferOnlyInCase()
    {
        // Level and level collide once keys are lower-cased.
        var twice = @"{ ""Name"": ""Zone"", ""Docs"": """", ""Attributes"": { ""Level"": { ""Type"": ""uint8"" }, ""level"": { ""Type"": ""uint8"" } } }";

        // The ArgumentException may reach the caller wrapped by Json.NET, so the test looks at the
        // innermost exception.
        var error = Assert.ThrowsAny<Exception>(() => JsonConvert.DeserializeObject<DomainObjectSpec>(twice));
        Assert.IsType<ArgumentException>(error.GetBaseException());
    }
}
