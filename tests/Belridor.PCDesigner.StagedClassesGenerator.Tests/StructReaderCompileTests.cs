/*
 * Generates code for an inline struct spec plus three file specs, then compiles the generated
 * sources against the platform assemblies and the assemblies holding IStagedObjectDataReader and
 * IDiagnosticCollector, with nullable annotations enabled. It expects no errors in DimCurve.g.cs.
 */
using System.Collections.Immutable;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Text;
using Xunit;

namespace Belridor.PCDesigner.StagedClassesGenerator.Tests;

/// <summary>The struct reader the generator emits compiles against the reader contracts.</summary>
public class StructReaderCompileTests
{
    /// <summary>
    /// Hands the generator a path and text as an AdditionalFiles item would.
    /// </summary>
    private sealed class SpecText(string path, string text) : AdditionalText
    {
        public override string Path => path;
        public override SourceText GetText(CancellationToken cancellationToken = default) => SourceText.From(text);
    }

    private static SpecText FromFile(string relativePath)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Specs", relativePath);
        return new SpecText(path, File.ReadAllText(path));
    }

    [Fact]
    public void AStructWithARequiredConstrainedFieldAndAnOptionalTextFieldCompiles()
    {
        // Low End has the constrained primitive type low end intensity and is required; Label is
        // an optional string.
        var dimCurve = new SpecText("/specs/struct/dim_curve.jsonc",
            "{ \"Name\": \"Dim Curve\", \"Docs\": \"A curve.\", \"Fields\": { " +
            "\"Low End\": { \"Docs\": \"Lowest level.\", \"Type\": \"low end intensity\" }, " +
            "\"Label\": { \"Docs\": \"Shown name.\", \"Type\": \"string\", \"Optional\": true } } }");
        // The low end intensity spec supplies the type that Low End names.
        GeneratorDriver driver = CSharpGeneratorDriver.Create(new StagedClassGenerator()).AddAdditionalTexts(ImmutableArray.Create<AdditionalText>(
            dimCurve, FromFile("constrained_primitive/low_end_intensity.jsonc"), FromFile("enum/zone_kind.jsonc"), FromFile("tagged_union/zone_target.jsonc")));
        GeneratorRunResult result = driver.RunGenerators(CSharpCompilation.Create("Example")).GetRunResult().Results.Single();
        Assert.Null(result.Exception);

        // TRUSTED_PLATFORM_ASSEMBLIES is the runtime's list of framework assembly paths, joined by
        // the path separator. The two reader assemblies are added so the generated readers can
        // bind.
        IEnumerable<MetadataReference> references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")!).Split(Path.PathSeparator)
            .Concat(new[] { typeof(IStagedObjectDataReader).Assembly.Location, typeof(IDiagnosticCollector).Assembly.Location })
            .Select(path => MetadataReference.CreateFromFile(path));
        // Each tree takes its hint name as path, which the final filter matches.
        var compilation = CSharpCompilation.Create("Generated", result.GeneratedSources.Select(s => CSharpSyntaxTree.ParseText(s.SourceText, path: s.HintName)),
            references, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, nullableContextOptions: NullableContextOptions.Enable));

        // Errors in the other generated files are not counted.
        Assert.Empty(compilation.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error && d.Location.SourceTree?.FilePath == "DimCurve.g.cs"));
    }
}
