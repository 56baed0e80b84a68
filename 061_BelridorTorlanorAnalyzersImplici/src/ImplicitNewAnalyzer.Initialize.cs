/*
 * Registers the analyzer's node action for each declaration kind that Analyze dispatches on.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Diagnostics;

namespace Belridor.Torlanor.Analyzers.ImplicitNew
{
    public partial class ImplicitNewAnalyzer
    {
        public override void Initialize(AnalysisContext context)
        {
            // Code that Roslyn marks as generated is neither analyzed nor reported on, so only
            // code the user writes gets diagnostics.
            context.ConfigureGeneratedCodeAnalysis(GeneratedCodeAnalysisFlags.None);
            // Roslyn may call Analyze on several threads at once, so Analyze must not rely on
            // shared mutable state.
            context.EnableConcurrentExecution();
            // Analyze receives only nodes of these six kinds, so a new kind it handles must be
            // listed here too.
            context.RegisterSyntaxNodeAction(
                Analyze,
                SyntaxKind.LocalDeclarationStatement,
                SyntaxKind.FieldDeclaration,
                SyntaxKind.PropertyDeclaration,
                SyntaxKind.UsingStatement,
                SyntaxKind.ForStatement,
                SyntaxKind.EventFieldDeclaration);
        }
    }
}
