/*
 * Reports initializers whose object creation, or one-dimensional array creation with an element
 * list, has the same type as the declared type of a local, field, property, event field, using or
 * for declaration. It also reports every var declaration whose initializer is such a creation. The
 * analyzer and the fix both check the file's language version first: target-typed new needs C# 9
 * and collection expressions need C# 12. The fix provider finds the declaration around each
 * reported span and rebuilds it. It turns object creations into implicit new and arrays into
 * bracketed collection expressions, and for var it writes the initializer's type in its place,
 * carrying trivia over so formatting is kept.
 */
using System;
using System.Collections.Immutable;
using System.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Diagnostics;

namespace Belridor.Torlanor.Analyzers.ImplicitNew
{
    internal static class CSharpFeatureSupport
    {
        /// <summary>
        /// Both checks return false for any options that are not CSharpParseOptions, so the
        /// analyzer and the fix do nothing outside C# trees.
        /// </summary>
        internal static bool SupportsTargetTypedObjectCreation(ParseOptions options)
            => options is CSharpParseOptions { LanguageVersion: >= LanguageVersion.CSharp9 };

        internal static bool SupportsCollectionExpressions(ParseOptions options)
            => options is CSharpParseOptions { LanguageVersion: >= LanguageVersion.CSharp12 };
    }

    [DiagnosticAnalyzer(LanguageNames.CSharp)]
    public partial class ImplicitNewAnalyzer : DiagnosticAnalyzer
    {
        internal const string DiagnosticId = "TELNERIA001";
        internal const string DiagnosticTitle = "Use explicit type with target-typed initializer";

        /// <summary>
        /// Default severity is Error, so each match is reported as an error unless the severity is
        /// configured otherwise.
        /// </summary>
        private static readonly DiagnosticDescriptor Rule = new(
            DiagnosticId,
            DiagnosticTitle,
            messageFormat: "Use an explicit type with a target-typed initializer",
            category: "Style",
            defaultSeverity: DiagnosticSeverity.Error,
            isEnabledByDefault: true);

        public override ImmutableArray<DiagnosticDescriptor> SupportedDiagnostics => ImmutableArray.Create(Rule);

        /// <summary>
        /// Dispatches on the kind of node received: a property has one initializer, while the other
        /// declaration kinds share a VariableDeclarationSyntax whose declarators are each checked
        /// against its one declared type. Nodes of any other kind give a null declaration and are
        /// ignored.
        /// </summary>
        private static void Analyze(SyntaxNodeAnalysisContext context)
        {
            // Nothing is reported before C# 9, where the target-typed form the fix produces is not
            // available.
            if (!CSharpFeatureSupport.SupportsTargetTypedObjectCreation(context.Node.SyntaxTree.Options))
                return;

            if (context.Node is PropertyDeclarationSyntax property)
            {
                AnalyzeInitializer(property.Initializer?.Value, property.Type, context);
                return;
            }

            // A using statement or for loop written with expressions instead of a declaration has
            // a null Declaration, so it falls to the null check below.
            var declaration = context.Node switch
            {
                LocalDeclarationStatementSyntax localDeclaration => localDeclaration.Declaration,
                FieldDeclarationSyntax fieldDeclaration => fieldDeclaration.Declaration,
                UsingStatementSyntax usingStatement => usingStatement.Declaration,
                ForStatementSyntax forStatement => forStatement.Declaration,
                EventFieldDeclarationSyntax eventFieldDeclaration => eventFieldDeclaration.Declaration,
                _ => null
            };

            if (declaration is null)
                return;

            // For int a = new int(), b = 0; each declarator is checked on its own, so only a's
            // initializer is reported.
            foreach (VariableDeclaratorSyntax variable in declaration.Variables)
                AnalyzeInitializer(variable.Initializer?.Value, declaration.Type, context);
        }

        private static void AnalyzeInitializer(
            ExpressionSyntax? initializer,
            TypeSyntax declaredType,
            SyntaxNodeAnalysisContext context)
        {
            // Properties and declarators without an initializer pass null here and are skipped
            // before any semantic lookup.
            if (initializer is null || !IsSupportedInitializer(initializer, context.Node.SyntaxTree.Options))
                return;

            ReportDiagnosticIfTypesMatch(initializer, declaredType, context);
        }

        private static void ReportDiagnosticIfTypesMatch(
            ExpressionSyntax initializer,
            TypeSyntax declaredTypeSyntax,
            SyntaxNodeAnalysisContext context)
        {
            // The test compares only the identifier text, so any type written as var takes this
            // branch and no type comparison is made.
            if (declaredTypeSyntax is IdentifierNameSyntax { Identifier.ValueText: "var" })
            {
                // We do not have an explicit type in source to replace. Report the
                // opportunity on the var token and offer a code fix that replaces
                // it with the initializer's type while converting to target-typed new.
                context.ReportDiagnostic(Diagnostic.Create(Rule, declaredTypeSyntax.GetLocation()));
                return;
            }

            ITypeSymbol? declaredType = context.SemanticModel.GetTypeInfo(declaredTypeSyntax, context.CancellationToken).Type;
            ITypeSymbol? initializerType = context.SemanticModel.GetTypeInfo(initializer, context.CancellationToken).Type;

            // Types are compared as symbols, so List<int> and System.Collections.Generic.List<int>
            // match, while new Derived() for a declared Base does not. A declared type that cannot
            // be resolved is never reported.
            if (declaredType is not null && SymbolEqualityComparer.Default.Equals(declaredType, initializerType))
            {
                context.ReportDiagnostic(Diagnostic.Create(Rule, initializer.GetLocation()));
            }
        }

        private static bool IsSupportedInitializer(ExpressionSyntax expression, ParseOptions options)
            => expression is ObjectCreationExpressionSyntax
               || IsSupportedArrayCreation(expression, options);

        /// <summary>
        /// Only arrays with an element list and a single rank-one specifier qualify: new int[] { 1,
        /// 2 } does, while new int[3], new int[,] { } and the jagged new int[][] { } do not.
        /// </summary>
        private static bool IsSupportedArrayCreation(ExpressionSyntax expression, ParseOptions options)
            => CSharpFeatureSupport.SupportsCollectionExpressions(options)
               && expression is ArrayCreationExpressionSyntax { Initializer: not null } arrayCreation
               && arrayCreation.Type.RankSpecifiers.Count == 1
               && arrayCreation.Type.RankSpecifiers[0].Rank == 1;
    }

    [ExportCodeFixProvider(LanguageNames.CSharp, Name = "ImplicitNewCodeFixProvider"), Shared]
    public sealed class ImplicitNewCodeFixProvider : CodeFixProvider
    {
        public override ImmutableArray<string> FixableDiagnosticIds => ImmutableArray.Create(ImplicitNewAnalyzer.DiagnosticId);

        /// <summary>
        /// The batch fixer applies the registered actions for many diagnostics together, grouped by
        /// the shared equivalence key.
        /// </summary>
        public override FixAllProvider GetFixAllProvider() => WellKnownFixAllProviders.BatchFixer;

        public override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);
            if (root is null || !CSharpFeatureSupport.SupportsTargetTypedObjectCreation(root.SyntaxTree.Options))
                return;

            foreach (Diagnostic diagnostic in context.Diagnostics)
            {
                // When several nodes share the span, the innermost one is taken, such as the var
                // identifier or the creation expression itself.
                var node = root.FindNode(diagnostic.Location.SourceSpan, getInnermostNodeForTie: true);

                // Handle property declarations when the nearest enclosing declaration is a
                // PropertyDeclarationSyntax rather than a VariableDeclarationSyntax
                var property = node.AncestorsAndSelf()
                    .FirstOrDefault(n => n is PropertyDeclarationSyntax or VariableDeclarationSyntax) as PropertyDeclarationSyntax;
                // A property initializer is handled here and never reaches the variable path
                // below, because a property has no VariableDeclarationSyntax.
                if (property?.Initializer?.Value is ExpressionSyntax propInit)
                {
                    // Diagnostics on initializers that cannot be rewritten under this file's
                    // language version get no fix.
                    if (!CanTransform(propInit))
                        continue;

                    context.RegisterCodeFix(
                        CodeAction.Create(
                            title: ImplicitNewAnalyzer.DiagnosticTitle,
                            createChangedDocument: ct => ApplyPropertyFixAsync(context.Document, property, ct),
                            equivalenceKey: nameof(ImplicitNewCodeFixProvider)),
                        diagnostic);
                    continue;
                }

                var declaration = node.AncestorsAndSelf().OfType<VariableDeclarationSyntax>().FirstOrDefault();
                if (declaration is null)
                    continue;

                // A diagnostic on the var token lies on the declaration's type, outside every
                // declarator, so no declarator ancestor is found and the only variable is used
                // instead.
                var declarator = node.AncestorsAndSelf().OfType<VariableDeclaratorSyntax>().FirstOrDefault();
                if (declarator is null && declaration.Variables.Count == 1)
                    declarator = declaration.Variables[0];

                var initializer = declarator?.Initializer?.Value;
                if (initializer is null || !CanTransform(initializer))
                    continue;

                // The action rewrites the whole declaration, not only the reported declarator, so
                // every matching declarator in it changes at once.
                context.RegisterCodeFix(
                    CodeAction.Create(
                        title: ImplicitNewAnalyzer.DiagnosticTitle,
                        createChangedDocument: ct => ApplyVariableFixAsync(context.Document, declaration, ct),
                        equivalenceKey: nameof(ImplicitNewCodeFixProvider)),
                    diagnostic);
            }
        }

        /// <summary>
        /// Works in two phases: it first settles the type to write, then rewrites each qualifying
        /// declarator and swaps the whole declaration into the root. The document comes back
        /// unchanged whenever a type does not resolve or no declarator is rewritten.
        /// </summary>
        private static async Task<Document> ApplyVariableFixAsync(
            Document document,
            VariableDeclarationSyntax declaration,
            CancellationToken cancellationToken)
        {
            if (!CSharpFeatureSupport.SupportsTargetTypedObjectCreation(declaration.SyntaxTree.Options))
                return document;

            var root = await document.GetSyntaxRootAsync(cancellationToken).ConfigureAwait(false);
            var semanticModel = await document.GetSemanticModelAsync(cancellationToken).ConfigureAwait(false);
            if (root is null || semanticModel is null)
                return document;

            TypeSyntax declaredTypeSyntax = declaration.Type;
            bool typeIsVar = declaration.Type is IdentifierNameSyntax { Identifier.ValueText: "var" };
            ITypeSymbol? declaredType = null;

            if (typeIsVar)
            {
                // With var only a single declarator is handled, because the written type is taken
                // from that one initializer.
                if (declaration.Variables.Count != 1 ||
                    declaration.Variables[0].Initializer?.Value is not ExpressionSyntax initializer)
                {
                    return document;
                }

                TypeInfo initializerTypeInfo = semanticModel.GetTypeInfo(initializer, cancellationToken);
                if (initializerTypeInfo.Type is null)
                    return document;

                // For var x = new List<int>(), List<int> is written in the shortest form valid at
                // the declaration's position, and var's trivia is kept so the spacing before the
                // name stays the same.
                declaredTypeSyntax = SyntaxFactory.ParseTypeName(
                    initializerTypeInfo.Type.ToMinimalDisplayString(semanticModel, declaration.SpanStart))
                    .WithTriviaFrom(declaration.Type);
            }
            else
            {
                var declaredTypeInfo = semanticModel.GetTypeInfo(declaration.Type, cancellationToken);
                declaredType = declaredTypeInfo.Type;
                if (declaredType is null)
                    return document;
            }

            // Replacing by node below works because variables[i] remains the original node until
            // index i itself is replaced.
            var variables = declaration.Variables;
            bool changed = false;

            for (int i = 0; i < declaration.Variables.Count; i++)
            {
                var initializer = declaration.Variables[i].Initializer?.Value;
                if (initializer is null || !CanTransform(initializer))
                    continue;

                // With var there is no declared type to compare, so every transformable
                // initializer is rewritten.
                if (!typeIsVar)
                {
                    TypeInfo initializerTypeInfo = semanticModel.GetTypeInfo(initializer, cancellationToken);
                    ITypeSymbol? initializerType = initializerTypeInfo.Type;
                    if (!SymbolEqualityComparer.Default.Equals(declaredType, initializerType))
                        continue;
                }

                var transformedInitializer = CreateTargetTypedInitializer(initializer);
                if (transformedInitializer is null)
                    continue;

                var variable = variables[i];
                var newVariable = variable.WithInitializer(
                    variable.Initializer!.WithValue(transformedInitializer));

                variables = variables.Replace(variable, newVariable);
                changed = true;
            }

            if (!changed)
                return document;

            // The type is replaced even when it was already explicit; in that case
            // declaredTypeSyntax is the original node.
            var newDeclaration = declaration
                .WithType(declaredTypeSyntax)
                .WithVariables(variables);

            return document.WithSyntaxRoot(root.ReplaceNode(declaration, newDeclaration));
        }

        /// <summary>
        /// Rewrites the property initializer without comparing types; it runs only for diagnostics
        /// the analyzer reported, which already required a match.
        /// </summary>
        private static async Task<Document> ApplyPropertyFixAsync(
            Document document,
            PropertyDeclarationSyntax property,
            CancellationToken cancellationToken)
        {
            if (!CSharpFeatureSupport.SupportsTargetTypedObjectCreation(property.SyntaxTree.Options))
                return document;

            var root = await document.GetSyntaxRootAsync(cancellationToken).ConfigureAwait(false);
            if (root is null || property.Initializer?.Value is not ExpressionSyntax initializer)
                return document;

            var transformedInitializer = CreateTargetTypedInitializer(initializer);
            if (transformedInitializer is null)
                return document;

            var newProperty = property.WithInitializer(
                property.Initializer.WithValue(transformedInitializer));

            return document.WithSyntaxRoot(root.ReplaceNode(property, newProperty));
        }

        /// <summary>
        /// Object creations always pass; array creations pass only with an element list and when
        /// the file allows collection expressions, and rank is not checked here.
        /// </summary>
        private static bool CanTransform(ExpressionSyntax initializer)
            => initializer is ObjectCreationExpressionSyntax
               || initializer is ArrayCreationExpressionSyntax { Initializer: not null }
               && CSharpFeatureSupport.SupportsCollectionExpressions(initializer.SyntaxTree.Options);

        private static ExpressionSyntax? CreateTargetTypedInitializer(ExpressionSyntax initializer)
            => initializer switch
            {
                ObjectCreationExpressionSyntax objectCreation => CreateImplicitObjectCreation(objectCreation),
                ArrayCreationExpressionSyntax { Initializer: not null } arrayCreation
                    => CreateCollectionExpression(arrayCreation),
                _ => null
            };

        /// <summary>
        /// Keeps the leading trivia of new but drops trailing trivia made only of whitespace, so
        /// new Foo(1) becomes new(1), while a trailing comment is kept. A missing argument list, as
        /// in new Foo { X = 1 }, becomes empty parentheses, since implicit new requires them.
        /// </summary>
        private static ImplicitObjectCreationExpressionSyntax CreateImplicitObjectCreation(
            ObjectCreationExpressionSyntax objectCreation)
        {
            var newToken = SyntaxFactory.Token(SyntaxKind.NewKeyword)
                .WithLeadingTrivia(objectCreation.NewKeyword.LeadingTrivia)
                .WithTrailingTrivia(objectCreation.NewKeyword.TrailingTrivia.All(trivia => trivia.IsKind(SyntaxKind.WhitespaceTrivia))
                    ? SyntaxTriviaList.Empty
                    : objectCreation.NewKeyword.TrailingTrivia);

            var argumentList = objectCreation.ArgumentList ?? SyntaxFactory.ArgumentList();

            return SyntaxFactory.ImplicitObjectCreationExpression(
                newToken,
                argumentList,
                objectCreation.Initializer);
        }

        /// <summary>
        /// Each element expression is wrapped as an expression element and the original commas are
        /// reused, so new int[] { 1, 2, } keeps its trailing comma. The brackets take the braces'
        /// trivia, and the whole expression takes the array creation's outer trivia.
        /// </summary>
        private static CollectionExpressionSyntax CreateCollectionExpression(ArrayCreationExpressionSyntax arrayCreation)
        {
            var initializer = arrayCreation.Initializer!;
            var elements = SyntaxFactory.SeparatedList<CollectionElementSyntax>(
                initializer.Expressions
                    .Select(expression => SyntaxFactory.ExpressionElement(expression))
                    .ToList(),
                initializer.Expressions.GetSeparators());

            return SyntaxFactory.CollectionExpression(
                    SyntaxFactory.Token(SyntaxKind.OpenBracketToken)
                        .WithTriviaFrom(initializer.OpenBraceToken),
                    elements,
                    SyntaxFactory.Token(SyntaxKind.CloseBracketToken)
                        .WithTriviaFrom(initializer.CloseBraceToken))
                .WithTriviaFrom(arrayCreation);
        }
    }
}
