/*
 * Runs StagedClassGenerator through a Roslyn generator driver over an empty compilation, with spec
 * files handed in as additional texts, and checks the generated sources by hint name. SpecText
 * wraps a path and text, and FromFile loads specs from the Specs folder beside the test binaries.
 * Run returns the single generator's result, and Source picks one generated file from it. The
 * tests check one parsable file per spec with spot-checked contents, that specs outside the
 * program's scope yield nothing, and that a spec with names differing only in case fails the whole
 * run.
 */
using System.Collections.Immutable;
using Belridor.PCDesigner.StagedClassesGenerator;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Text;
using Xunit;

namespace Belridor.PCDesigner.StagedClassesGenerator.Tests;

public class StagedClassGeneratorTests
{
    /// <summary>A spec file handed to the generator as the compiler hands an AdditionalFiles item.</summary>
    private sealed class SpecText(string path, string text) : AdditionalText
    {
        /// <summary>
        /// The generator sees this path, so folder and extension come from it.
        /// </summary>
        public override string Path => path;
        public override SourceText GetText(CancellationToken cancellationToken = default) => SourceText.From(text);
    }

    /// <summary>
    /// Spec files copied next to the test binaries.
    /// </summary>
    private static string SpecsFolder => Path.Combine(AppContext.BaseDirectory, "Specs");

    private static SpecText FromFile(string relativePath)
    {
        var path = Path.Combine(SpecsFolder, relativePath);
        return new SpecText(path, File.ReadAllText(path));
    }

    private static GeneratorRunResult Run(params AdditionalText[] specs)
    {
        // No sources or references, because the generator reads only the additional texts.
        var compilation = CSharpCompilation.Create("Example");
        GeneratorDriver driver = CSharpGeneratorDriver.Create(new StagedClassGenerator())
            .AddAdditionalTexts(ImmutableArray.Create(specs));
        // One generator is registered, so there is exactly one result.
        return driver.RunGenerators(compilation).GetRunResult().Results.Single();
    }

    /// <summary>
    /// Throws unless exactly one generated source has the hint name.
    /// </summary>
    private static string Source(GeneratorRunResult result, string hintName) =>
        result.GeneratedSources.Single(s => s.HintName == hintName).SourceText.ToString();

    [Fact]
    public void GeneratesOneCompilableFilePerSpecOfEachKind()
    {
        // The enum spec comes with a Windows path, the others with this machine's.
        var enumSpec = FromFile("enum/zone_kind.jsonc");
        // ZoneKind.g.cs is still produced, so the kind folder is recognised in a backslash path
        // too.
        var result = Run(
            FromFile("domain_object/zone.jsonc"),
            new SpecText(@"C:\Project\Specs\enum\zone_kind.jsonc", enumSpec.GetText()!.ToString()),
            FromFile("constrained_primitive/low_end_intensity.jsonc"),
            FromFile("struct/fade_time.jsonc"),
            FromFile("tagged_union/zone_target.jsonc"));

        Assert.Null(result.Exception);
        // One file per spec, named after the spec in PascalCase with .g.cs.
        Assert.Equal(
            new[] { "FadeTime.g.cs", "LowEndIntensity.g.cs", "Zone.g.cs", "ZoneKind.g.cs", "ZoneTarget.g.cs" },
            result.GeneratedSources.Select(s => s.HintName).OrderBy(n => n));
        foreach (var generated in result.GeneratedSources)
        {
            // Only parse diagnostics are checked, since the empty compilation has nothing to bind
            // against.
            Assert.Empty(CSharpSyntaxTree.ParseText(generated.SourceText).GetDiagnostics());
        }

        var zone = Source(result, "Zone.g.cs");
        Assert.Contains("public class StagedZone : IStagedObject", zone);
        Assert.Contains("dataSource.GetStagedObjectDataReaderFor(\"zone\", objectId, diagnosticCollector)", zone);
        Assert.Contains("public uint ParentId { get; set; }", zone);
        Assert.Contains("string[] allowableTypesTableNames = new string[] { \"area\" };", zone);
        // The rename wins over the derived column name; optional types read through Read.
        Assert.Contains("ZoneKindReader.ReadNotNull(reader, \"ZoneKindType\", diagnosticCollector)", zone);
        Assert.Contains("public LowEndIntensity? LowEnd { get; set; }", zone);
        Assert.Contains("LowEndIntensityReader.Read(reader, \"lowend\", diagnosticCollector)", zone);
        Assert.Contains("CodeGenValidatorUtils.IsValidNameAsPerADR(name)", zone);
        // A code_fixed attribute is never synced.
        Assert.DoesNotContain("SortOrder", zone);

        // Enum values are written as uint literals.
        Assert.Contains("Lighting = 1u,", Source(result, "ZoneKind.g.cs"));
        var primitive = Source(result, "LowEndIntensity.g.cs");
        // The range bounds become long constants.
        Assert.Contains("private const long Max = 100;", primitive);
        Assert.Contains("private const long Min = 1;", primitive);
        var fadeTime = Source(result, "FadeTime.g.cs");
        // Struct fields are read from columns named by struct name plus field name: FadeTime plus
        // Fade.
        Assert.Contains("reader.GetNotNullUintValue(\"FadeTimeFade\");", fadeTime);
        // The optional delay becomes a nullable constructor parameter.
        Assert.Contains("public FadeTime(uint fade, uint? delay)", fadeTime);
        var union = Source(result, "ZoneTarget.g.cs");
        Assert.Contains("public static ZoneTarget FromLevel(LowEndIntensity? value)", union);
        // Nothing stays among the union's members but gets no factory method.
        Assert.Contains("            Nothing,", union);
        Assert.DoesNotContain("FromNothing", union);
    }

    [Fact]
    public void SkipsSpecsThatAreNotForThisProgram()
    {
        // Used only by another component.
        var unused = new SpecText("/specs/domain_object/area.jsonc",
            "{ \"Name\": \"Area\", \"Docs\": \"A room.\", \"ComponentSpecific\": { \"Other\": { \"UsesObject\": true } } }");
        // PCDesigner is named, but UsesObject is false.
        var notUsed = new SpecText("/specs/domain_object/scene.jsonc",
            "{ \"Name\": \"Scene\", \"Docs\": \"A scene.\", \"ComponentSpecific\": { \"PCDesigner\": { \"UsesObject\": false } } }");
        // Skipped by its name even though it sits in tagged_union with a .jsonc extension.
        var excludedUnion = new SpecText("/specs/tagged_union/acp.jsonc",
            "{ \"Name\": \"Assignment Command Parameters\", \"Docs\": \"Left out.\", \"OneOf\": { } }");
        // .json instead of .jsonc.
        var wrongExtension = new SpecText("/specs/enum/zone_kind.json", "{ \"Name\": \"Zone Kind\", \"Docs\": \"\", \"Values\": { } }");
        // A .jsonc file directly under /specs, outside any kind folder.
        var outsideFolders = new SpecText("/specs/zone_kind.jsonc", "{ \"Name\": \"Zone Kind\", \"Docs\": \"\", \"Values\": { } }");

        var result = Run(unused, notUsed, excludedUnion, wrongExtension, outsideFolders);

        Assert.Null(result.Exception);
        Assert.Empty(result.GeneratedSources);
    }

    [Fact]
    public void ReportsASpecWhoseNamesDifferOnlyInCase()
    {
        var broken = new SpecText("/specs/enum/zone_kind.jsonc",
            "{ \"Name\": \"Zone Kind\", \"Docs\": \"Twice.\", \"Values\": { \"Shade\": 1, \"shade\": 2 } }");

        // A valid struct spec goes in alongside the broken one.
        var result = Run(broken, FromFile("struct/fade_time.jsonc"));

        Assert.NotNull(result.Exception);
        // No source is produced at all, not even for the valid struct.
        Assert.Empty(result.GeneratedSources);
        // CS8785 is the compiler's warning that a generator threw and contributed no output.
        Assert.Contains(result.Diagnostics, d => d.Id == "CS8785");
    }
}
