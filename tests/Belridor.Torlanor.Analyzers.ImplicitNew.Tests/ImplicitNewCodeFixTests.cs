/*
 * Runs ImplicitNewAnalyzer over one sample in which a local with an explicit constructor call sits
 * inside a lambda that initializes a property. The test then applies the single action the
 * provider offers for the diagnostic and checks that the local becomes a target-typed new. The
 * in-memory project references the runtime's System assemblies and netstandard so the sample
 * compiles, and it is parsed as C# 12.
 */
using System.Collections.Immutable;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Diagnostics;
using Microsoft.CodeAnalysis.Text;
using Xunit;

namespace Belridor.Torlanor.Analyzers.ImplicitNew.Tests;

/// <summary>Faults mended in the code fix.</summary>
public class ImplicitNewCodeFixTests
{
    [Fact]
    public async Task A_local_in_a_lambda_of_a_property_initializer_is_fixed_itself()
    {
        const string source = """
            using System;
            using System.Text;
            class Sample
            {
                public Func<StringBuilder> Make { get; } = () => { StringBuilder builder = new StringBuilder(); return builder; };
            }
            """;
        // TRUSTED_PLATFORM_ASSEMBLIES lists the runtime's assembly paths; only System.* and
        // netstandard.dll are taken, which covers the sample's Func and StringBuilder.
        var references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")!).Split(Path.PathSeparator)
            .Where(path => Path.GetFileName(path).StartsWith("System.") || Path.GetFileName(path) == "netstandard.dll")
            .Select(path => MetadataReference.CreateFromFile(path));
        Document document = new AdhocWorkspace().AddProject("Sample", LanguageNames.CSharp)
            .WithCompilationOptions(new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary))
            .WithParseOptions(new CSharpParseOptions(LanguageVersion.CSharp12))
            .AddMetadataReferences(references)
            .AddDocument("Sample.cs", SourceText.From(source));
        var compilation = await document.Project.GetCompilationAsync();
        // Exactly one diagnostic is expected, since the local's new StringBuilder() is the only
        // object creation in the sample.
        Diagnostic reported = Assert.Single(await compilation!.WithAnalyzers(ImmutableArray.Create<DiagnosticAnalyzer>(new ImplicitNewAnalyzer())).GetAnalyzerDiagnosticsAsync());

        var actions = new List<CodeAction>();
        // The registration callback only collects the offered actions, so the test picks and
        // applies the one action itself.
        await new ImplicitNewCodeFixProvider().RegisterCodeFixesAsync(new CodeFixContext(document, reported, (action, _) => actions.Add(action), CancellationToken.None));
        // The action must yield exactly one ApplyChangesOperation, and its changed solution holds
        // the rewritten document.
        var operation = (await Assert.Single(actions).GetOperationsAsync(CancellationToken.None)).OfType<ApplyChangesOperation>().Single();
        string fixedSource = (await operation.ChangedSolution.GetDocument(document.Id)!.GetTextAsync()).ToString();

        // The rewrite lands on the local inside the lambda, keeping its explicit type and dropping
        // the type after new.
        Assert.Contains("StringBuilder builder = new();", fixedSource);
    }
}
