/*
 * Defines how directive handlers and diagnostic output connect to the resource tree, and provides
 * the root resource that holds both. The root keeps its directive handlers in a dictionary keyed
 * by directive name. Each handler's ApplyDirective, and optionally CompleteDirective, receives a
 * resource, an argument string and the JSON content. Load creates a root and registers the five
 * built-in directives. It then lets the caller add directives or replace Output, and finishes by
 * completing content loading. The root serves as its own root, folder and file, and it has no
 * inherited resources.
 */
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj;

public interface IBridjDirectiveHandler {
    string Directive { get; }
    void ApplyDirective(BridjResourceBase resource, string arg, JsonElement content);
    /// <summary>
    /// The default body does nothing, so a handler only overrides it when it needs a completion
    /// step.
    /// </summary>
    void CompleteDirective(BridjResourceBase resource, string arg, JsonElement content) { }
}

public interface IBridjOutput {
    public IReadOnlyList<string> ReportedErrors { get; }
    public IReadOnlyList<string> ReportedWarnings { get; }

    void ReportDiagnosticInfo(string message);

    /// <summary>
    /// A null exception passes a null message on.
    /// </summary>
    void ReportDiagnosticInfo(Exception exception) => ReportDiagnosticInfo(exception?.ToString());
    void ReportWarning(string message);
    void ReportError(string message);
    void ReportError(string message, Exception originalException) {
        ReportError(message);
        ReportDiagnosticInfo(originalException);
    }

    /// <summary>
    /// This always throws after reporting. Its return type lets callers write "throw
    /// Output.ReportFatalError(...)" wherever an expression is required.
    /// </summary>
    public BridjException ReportFatalError(string message, Exception? originalException = null) {
        ReportError(message, originalException);
        throw new BridjException(message, originalException);
    }
}

public class BridjResourceRoot: BridjResourceBase {
    /// <summary>
    /// AddDirective uses Dictionary.Add, so registering a second handler with the same directive
    /// name throws.
    /// </summary>
    public Dictionary<string, IBridjDirectiveHandler> KnownDirectives { get; } = new Dictionary<string, IBridjDirectiveHandler>();
    public IBridjOutput Output { get; set; } = new BridjConsoleOutput();

    public BridjResourceRoot(string sourcePath): base(BridjResourceLevel.Root, sourcePath, null) { }
    public override BridjResourceRoot RootResource => this;
    public override BridjResourceBase FolderResource => this;
    public override BridjResourceBase FileResource => this;
    /// <summary>
    /// The root is never inside a macro, so asking for one always throws.
    /// </summary>
    public override BridjMacro ContainingMacro => throw new InvalidOperationException("No containing macro");
    public override BridjResourceReference ResourceReference => BridjResourceReference.Root;

    public override IEnumerable<BridjResourceBase> GetInheritedResources() => Array.Empty<BridjResourceBase>();

    public void AddDirective(IBridjDirectiveHandler handler) {
        KnownDirectives.Add(handler.Directive, handler);
    }

    public static BridjResourceRoot Load(string sourcePath, Action<BridjResourceRoot>? configure = null) {
        var resource = new BridjResourceRoot(sourcePath);
        // "inc" and "use" share one handler type and differ only in the boolean flag.
        resource.AddDirective(new BridjReferenceDirective("inc", true));
        resource.AddDirective(new BridjReferenceDirective("use", false));
        resource.AddDirective(new BridjDefaultValuesDirective());
        resource.AddDirective(new BridjAliasDirective());
        resource.AddDirective(new BridjMacroDirective());

        // Configuration runs before EnsureContentLoadingComplete, so any directives or output set
        // here are in place for that call.
        if(configure is not null) {
            configure(resource);
        }

        resource.EnsureContentLoadingComplete();
        return resource;
    }
}
