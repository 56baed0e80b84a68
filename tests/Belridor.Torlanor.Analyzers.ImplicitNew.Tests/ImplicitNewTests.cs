/*
 * Tests ImplicitNewAnalyzer and its rewrite provider against small C# samples compiled in an
 * in-memory workspace. CreateDocument builds a one-document project for a chosen language version.
 * AnalyzeAsync first demands that the sample compile without errors, then runs only this analyzer.
 * ReportedTextsAsync turns the diagnostics into the source text they cover, in source order.
 * FixAllAsync applies the first offered rewrite again and again until the analyzer reports
 * nothing. The tests cover which initializers are reported, the rewritten text, language version
 * limits and declarations with several declarators.
 */
using System.Collections.Immutable;
using Belridor.Torlanor.Analyzers.ImplicitNew;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Diagnostics;
using Microsoft.CodeAnalysis.Text;
using Xunit;

namespace Belridor.Torlanor.Analyzers.ImplicitNew.Tests;

public class ImplicitNewTests
{
    private static Document CreateDocument(string source, LanguageVersion version)
    {
        // Only System.* and netstandard.dll from the runtime's assembly list are referenced,
        // enough for the collections and StringBuilder the samples use.
        var references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")!)
            .Split(Path.PathSeparator)
            .Where(path => Path.GetFileName(path).StartsWith("System.") || Path.GetFileName(path) == "netstandard.dll")
            .Select(path => MetadataReference.CreateFromFile(path));
        var workspace = new AdhocWorkspace();
        var project = workspace.AddProject("Sample", LanguageNames.CSharp)
            .WithCompilationOptions(new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary))
            .WithParseOptions(new CSharpParseOptions(version))
            .AddMetadataReferences(references);
        return project.AddDocument("Sample.cs", SourceText.From(source));
    }

    private static async Task<ImmutableArray<Diagnostic>> AnalyzeAsync(Document document)
    {
        var compilation = await document.Project.GetCompilationAsync();
        // Compile errors fail the test first, so no diagnostic count can come from a sample that
        // does not build.
        var errors = compilation!.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error);
        Assert.Empty(errors);
        return await compilation.WithAnalyzers(ImmutableArray.Create<DiagnosticAnalyzer>(new ImplicitNewAnalyzer()))
            .GetAnalyzerDiagnosticsAsync();
    }

    private static async Task<string[]> ReportedTextsAsync(string source, LanguageVersion version)
    {
        var document = CreateDocument(source, version);
        var text = await document.GetTextAsync();
        // Sorting by span start puts the texts in source order, so the tests can compare them with
        // a fixed array.
        return (await AnalyzeAsync(document))
            .OrderBy(d => d.Location.SourceSpan.Start)
            .Select(d => text.ToString(d.Location.SourceSpan))
            .ToArray();
    }

    /// <summary>
    /// Applies the provider's fix to the first reported diagnostic until none is left.
    /// </summary>
    private static async Task<string> FixAllAsync(string source)
    {
        var document = CreateDocument(source, LanguageVersion.CSharp12);
        var provider = new ImplicitNewCodeFixProvider();
        // Analysis is redone after every applied rewrite because changing the document moves later
        // spans; the loop ends once no diagnostic is left.
        for (var diagnostics = await AnalyzeAsync(document); diagnostics.Length > 0; diagnostics = await AnalyzeAsync(document))
        {
            var actions = new List<CodeAction>();
            // Only diagnostics[0] is handled per pass; the rest are found again on the changed
            // document.
            var context = new CodeFixContext(document, diagnostics[0], (action, _) => actions.Add(action), CancellationToken.None);
            await provider.RegisterCodeFixesAsync(context);
            var operation = (await Assert.Single(actions).GetOperationsAsync(CancellationToken.None)).OfType<ApplyChangesOperation>().Single();
            // The document is replaced by the changed one, so the next pass analyzes the rewritten
            // text.
            document = operation.ChangedSolution.GetDocument(document.Id)!;
        }
        return (await document.GetTextAsync()).ToString();
    }

    /// <summary>
    /// The sample mixes reportable declarations with two the tests expect to be left alone. Base
    /// other = new Derived() creates a type other than the declared one, and new int[3] has no
    /// element initializer.
    /// </summary>
    private const string Sample = """
        using System.Collections.Generic;
        using System.Text;
        class Base { }
        class Derived : Base { }
        class Sample
        {
            private List<int> numbers = new List<int>();
            public StringBuilder Builder { get; } = new StringBuilder { Capacity = 8 };
            void Run()
            {
                var builder = new StringBuilder(16);
                int[] values = new int[] { 1, 2, };
                Base other = new Derived();
                int[] empty = new int[3];
            }
        }
        """;

    [Fact]
    public async Task Analyzer_reports_initializers_that_repeat_the_declared_type()
    {
        string[] reported = await ReportedTextsAsync(Sample, LanguageVersion.CSharp12);

        // For var builder the reported span is the var keyword itself. The two declarations that
        // are left alone give no entry.
        Assert.Equal(new[] { "new List<int>()", "new StringBuilder { Capacity = 8 }", "var", "new int[] { 1, 2, }" }, reported);
    }

    [Fact]
    public async Task CodeFix_rewrites_to_implicit_new_and_collection_expressions()
    {
        string fixedSource = await FixAllAsync(Sample);

        Assert.Contains("private List<int> numbers = new();", fixedSource);
        Assert.Contains("public StringBuilder Builder { get; } = new() { Capacity = 8 };", fixedSource);
        // The var declaration gains the explicit StringBuilder type, and the constructor argument
        // 16 moves into new(16).
        Assert.Contains("StringBuilder builder = new(16);", fixedSource);
        // An array with an initializer becomes a collection expression, with its trailing comma
        // kept.
        Assert.Contains("int[] values = [ 1, 2, ];", fixedSource);
        Assert.Contains("Base other = new Derived();", fixedSource);
        Assert.Contains("int[] empty = new int[3];", fixedSource);
    }

    [Fact]
    public async Task Language_version_gates_each_rewrite()
    {
        const string source = """
            class Sample
            {
                object item = new object();
                int[] values = new int[] { 1 };
            }
            """;

        // Under C# 8 nothing is reported, and under C# 11 only the object creation is, so the
        // array rewrite waits for collection expressions in C# 12.
        Assert.Empty(await ReportedTextsAsync(source, LanguageVersion.CSharp8));
        Assert.Equal(new[] { "new object()" }, await ReportedTextsAsync(source, LanguageVersion.CSharp11));
    }

    [Fact]
    public async Task Only_the_matching_declarator_of_a_declaration_is_rewritten()
    {
        const string source = """
            using System.Text;
            class Sample
            {
                void Run()
                {
                    object first = new StringBuilder(), second = new object();
                }
            }
            """;

        // first is declared object but creates a StringBuilder, so only second's new object()
        // repeats its declared type.
        Assert.Equal(new[] { "new object()" }, await ReportedTextsAsync(source, LanguageVersion.CSharp12));
        // Only the second declarator changes; first and the shared object type stay as written.
        Assert.Contains("object first = new StringBuilder(), second = new();", await FixAllAsync(source));
    }
}
