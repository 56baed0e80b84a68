/*
 * Describes where a resource lives, either resolved against the loaded tree at parse time
 * (ResolveStatic) or built into a dotted path prefix at evaluation time (ResolvePath). Parse turns
 * an expression into a chain of references. The chain starts with an anchor chosen by the
 * expression's prefix and adds a Child or MacroInstance link for each dot-separated segment.
 * ResolvePath walks that chain back to its anchor and joins the pieces. ParseWithType first splits
 * off the last segment as a type name.
 */
namespace Belridor.CodeGen.ModelBridj.Bridj;

public abstract record BridjResourceReference {
    public abstract string ResolvePath(BridjEvaluationContext context);
    public abstract BridjResourceBase ResolveStatic(BridjResourceBase resource);

    /// <summary>
    /// Each access creates a new instance, and because these are records, instances with equal
    /// fields compare equal.
    /// </summary>
    public static RootReference Root => new RootReference();
    public static EvalFileReference EvalFile => new EvalFileReference();
    public static EvalFolderReference EvalFolder(int levels) => new EvalFolderReference(levels);

    public record RootReference: BridjResourceReference {
        public override string ResolvePath(BridjEvaluationContext context) => "/";

        public override BridjResourceRoot ResolveStatic(BridjResourceBase resource) => resource.RootResource;
    }

    public record EvalFileReference: BridjResourceReference {
        /// <summary>
        /// Unlike the "." anchor, which is fixed to the file where the expression was parsed, this
        /// uses the file being built when the expression is evaluated.
        /// </summary>
        public override string ResolvePath(BridjEvaluationContext context) => context.BuildContext.FileContext.ResourcePrefix;

        public override BridjResourceBase ResolveStatic(BridjResourceBase resource) => resource.FileResource;
    }

    /// <summary>
    /// Levels is how many parents to climb above the build folder, so 0 means the build folder
    /// itself.
    /// </summary>
    public record EvalFolderReference(int Levels): BridjResourceReference {
        public override string ResolvePath(BridjEvaluationContext context) {
            var folderContext = context.BuildContext.FolderContext;
            for(int i = 0; i < Levels; ++i) {
                folderContext = folderContext.ParentContext;
            }
            return folderContext.ResourcePrefix;
        }

        public override BridjResourceBase ResolveStatic(BridjResourceBase resource) {
            var folderResource = resource.FolderResource;
            for(int i = 0; i < Levels; ++i) {
                // Every level climbed must be a BridjResource for this cast to succeed.
                folderResource = ((BridjResource)folderResource).Parent;
            }
            return folderResource;
        }
    }

    internal static BridjResourceReference.ContainingMacroReference ContainingMacro(BridjMacro macro) => new BridjResourceReference.ContainingMacroReference(macro);

    internal record ContainingMacroReference(BridjMacro Macro): BridjResourceReference {
        public override string ResolvePath(BridjEvaluationContext context) {
            var containingMacroContext = context.ContainingMacroContext;
            // The evaluation must be inside the same macro that the "@." expression was parsed
            // under.
            if(containingMacroContext.Macro != Macro) {
                throw new ArgumentException($"Wrong containing macro {containingMacroContext.Macro.NamePlural}, expected {Macro.NamePlural}!");
            }
            return containingMacroContext.ResourcePrefix;
        }

        /// <summary>
        /// "@." is only meaningful during macro evaluation, so static resolution always fails.
        /// ReportFatalError records the error and throws by itself.
        /// </summary>
        public override BridjResourceBase ResolveStatic(BridjResourceBase resource) =>
            throw resource.Output.ReportFatalError("Cannot use @. reference here");
    }

    internal record ChildReference(BridjResourceReference Parent, string ResourceName): BridjResourceReference {
        /// <summary>
        /// Each child appends its name and a dot, so Root.Child("a").Child("b") gives "/" + "a." +
        /// "b." = "/a.b.".
        /// </summary>
        public override string ResolvePath(BridjEvaluationContext context) => $"{Parent.ResolvePath(context)}{ResourceName}.";

        public override BridjResourceBase ResolveStatic(BridjResourceBase resource) => Parent.ResolveStatic(resource).Children[ResourceName];
    }

    internal BridjResourceReference.ChildReference Child(string resourceName) => new BridjResourceReference.ChildReference(this, resourceName);

    internal record MacroInstanceReference(BridjResourceReference Parent, BridjMacro Macro, BridjExpression InstanceExpression) : BridjResourceReference {
        /// <summary>
        /// For a macro whose plural name is "items" and an instance value of "x" under the root,
        /// this yields "/items.x.".
        /// </summary>
        public override string ResolvePath(BridjEvaluationContext context) => $"{Parent.ResolvePath(context)}{Macro.NamePlural}.{InstanceExpression.ResolveAsString(context)}.";

        /// <summary>
        /// The instance value is only known when the expression is evaluated, so static resolution
        /// always fails.
        /// </summary>
        public override BridjResourceBase ResolveStatic(BridjResourceBase resource) =>
            throw resource.Output.ReportFatalError("Invalid macro instance expression");
    }
    internal BridjResourceReference.MacroInstanceReference MacroInstance(BridjMacro macro, BridjExpression instanceExpression) =>
        new BridjResourceReference.MacroInstanceReference(this, macro, instanceExpression);

    internal static (BridjResourceReference Reference, string Expression) ParseWithType(BridjResourceBase resource, string expr)
        => ParseWithType(new BridjExpressionContext(resource, null), expr);

    /// <summary>
    /// For "./Types.Widget", the last '.' is at index 7, so lastSep is 8. Parse then receives
    /// "./Types." and the type is "Widget". Keeping the trailing dot stops Parse from producing an
    /// empty segment.
    /// </summary>
    internal static (BridjResourceReference Reference, string Expression) ParseWithType(BridjExpressionContext context, string expr) {
        int lastSep = expr.LastIndexOfAny(['.', '/']) + 1;
        // A string with no '.' or '/' gives -1 + 1 = 0, so a bare name such as "Widget" is
        // rejected.
        if(lastSep <= 0) {
            throw context.Output.ReportFatalError($"Invalid resource path {expr}");
        }

        return (Parse(context, expr[0 .. lastSep]), expr[lastSep .. ]);
    }

    internal static BridjResourceReference Parse(BridjResourceBase resource, string expr) => Parse(new BridjExpressionContext(resource, null), expr);

    internal static BridjResourceReference Parse(BridjExpressionContext context, string expr) {
        BridjResourceReference reference;
        int index;
        // The anchors are tested in order, so each longer prefix must come before the shorter one
        // it overlaps: "./" and "../" before ".", and "~./" and "~../" before "~.".
        if(expr.StartsWith('/')) {
            reference = Root;
            index = 1;
        } else if(expr.StartsWith("./")) {
            reference = context.FolderResource.ResourceReference;
            index = 2;
        } else if(expr.StartsWith("../")) {
            var folder = context.FolderResource;
            index = 0;
            // Each "../" climbs one parent from the folder where parsing happens. For "../../a"
            // this climbs two levels and leaves index at 6.
            while(expr[index..].StartsWith("../")) {
                folder = ((BridjResource)folder).Parent;
                index += 3;
            }

            reference = folder.ResourceReference;
        } else if(expr.StartsWith('.')) {
            reference = context.FileResource.ResourceReference;
            index = 1;
        } else if(expr.StartsWith("@.")) {
            reference = BridjResourceReference.ContainingMacro(context.ContainingMacro);
            index = 2;
        } else if(expr.StartsWith("~./")) {
            reference = EvalFolder(0);
            index = 3;
        } else if(expr.StartsWith("~../")) {
            // Index starts at 1 to skip the '~', then counts the "../" groups. For "~../../x" this
            // gives EvalFolder(2) with index 7.
            var levels = 0;
            index = 1;
            while(expr[index..].StartsWith("../")) {
                ++levels;
                index += 3;
            }
            reference = EvalFolder(levels);
        } else if(expr.StartsWith("~.")) {
            reference = EvalFile;
            index = 2;
        } else {
            throw BridjExpression.InvalidExpression(context, expr);
        }

        // Each segment runs up to the next dot. A trailing dot ends the loop exactly at the
        // string's length.
        while(index < expr.Length) {
            int end = expr.IndexOf('.', index);
            if(end < 0) {
                end = expr.Length;
            }
            var name = expr[index .. end];
            index = end + 1;
            // A segment starting with '@' is looked up, '@' included, as a macro definition. The
            // segment after it is parsed as the instance expression and must end with a dot. For
            // "/@items.x.y" this gives Root, then instance "x" of macro "@items", then Child "y".
            if(name.StartsWith('@')) {
                var macro = (BridjMacro)context.Resource.GetRecordDefinition(name);
                end = expr.IndexOf('.', index);
                if(end < 0) {
                    throw BridjExpression.InvalidExpression(context, expr);
                }
                var instanceExpr = expr[index .. end];
                index = end + 1;
                reference = reference.MacroInstance(macro, BridjExpression.Parse(context, instanceExpr));
            } else {
                reference = reference.Child(name);
            }
        }

        return reference;
    }
}
