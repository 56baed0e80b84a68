/*
 * Represents one node of the model tree: a folder, a .jsonc file, or a named block inside one. The
 * JSON is parsed with comments and trailing commas allowed. Four staged passes run in order:
 * hierarchy scan, directives, type construction, then content loading. Each pass is guarded by its
 * flag, first forces the earlier pass, then recurses into children. Definition and alias lookups
 * walk a scope list. The list holds this resource, then whatever each reference publishes (itself
 * plus its transitive includes), then the inherited resources.
 */

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj;

/// <summary>
/// Abstract node; subclasses supply the links to root, folder, file, macro and inherited resources
/// that scope lookups and directives rely on.
/// </summary>
public abstract class BridjResourceBase
{
    public abstract BridjResourceRoot RootResource { get; }

    public abstract BridjResourceBase FolderResource { get; }

    public abstract BridjResourceBase FileResource { get; }

    public abstract BridjMacro ContainingMacro { get; }

    public abstract BridjResourceReference ResourceReference { get; }

    public abstract IEnumerable<BridjResourceBase> GetInheritedResources();

    protected BridjResourceBase(BridjResourceLevel level, string sourcePath, JsonElement? sourceJson = null)
    {
        this.Level = level;
        this.SourcePath = sourcePath;
        this.SourceFile = GetSourceFile(level, sourcePath);
        // When no JSON is passed it is read from disk; ReadSourceJson throws for levels that are
        // not file-based, so such resources must supply their JSON.
        this.SourceJson = sourceJson ?? ReadSourceJson(level, sourcePath);
        this.Children = new Dictionary<string, BridjResource>();
        this.ReferencedResources = new List<BridjResourceBase>();
        this.IncludedResources = new List<BridjResourceBase>();
        this.Defaults = new Dictionary<string, BridjRecordContents>();
        this.Definitions = new Dictionary<string, IBridjRecordDefinition>();
        this.Aliases = new Dictionary<string, BridjAliasDefinition>();
        this.RecordSets = new Dictionary<string, BridjRecordSet>();
    }

    public BridjResourceLevel Level { get; }

    public string SourcePath { get; }

    public string SourceFile { get; }

    public JsonElement SourceJson { get; }

    public bool IsFolderBase => this.Level.IsFolderBase();

    public bool IsFileBase => this.Level.IsFileBase();

    public IBridjOutput Output => this.RootResource.Output;

    /// <summary>
    /// These flags make each Ensure method run its work at most once; they are set only after the
    /// pass and its children finish.
    /// </summary>
    public bool IsHierarchyScanComplete { get; set; }

    public bool IsDirectiveProcessingComplete { get; set; }

    public bool IsTypeConstructionComplete { get; set; }

    public bool IsContentLoadingComplete { get; set; }

    public Dictionary<string, BridjResource> Children { get; }

    private List<BridjResourceBase> ReferencedResources { get; }

    private List<BridjResourceBase> IncludedResources { get; }

    public Dictionary<string, BridjRecordContents> Defaults { get; }

    public Dictionary<string, IBridjRecordDefinition> Definitions { get; }

    public Dictionary<string, BridjAliasDefinition> Aliases { get; }

    public Dictionary<string, BridjRecordSet> RecordSets { get; }

    /// <summary>
    /// Distinct keeps the first occurrence, so precedence is this resource, then references in the
    /// order added, then inherited resources; lookups take the first match.
    /// </summary>
    public IEnumerable<BridjResourceBase> GetScopeResources() => this.GetScopeResourcesInternal().Distinct();

    private IEnumerable<BridjResourceBase> GetScopeResourcesInternal()
    {
        List<BridjResourceBase> result = new() { this };
        // A direct reference contributes itself and what it includes, but not its own plain
        // references.
        result.AddRange(this.ReferencedResources.SelectMany(r => r.GetPublishedResources()));
        result.AddRange(this.GetInheritedResources());
        return result.AsReadOnly();
    }

    public IEnumerable<BridjResourceBase> GetPublishedResources()
    {
        return this.GetPublishedResourcesExcept([]);
    }

    /// <summary>
    /// The exclusion set grows along the current path to stop include cycles. For example, if A
    /// includes B and B includes A, A yields [A] plus B's result. B, called with {A}, yields [B]
    /// plus nothing, giving [A, B]. Diamonds can still repeat a resource; GetScopeResources removes
    /// those.
    /// </summary>
    public IEnumerable<BridjResourceBase> GetPublishedResourcesExcept(ImmutableHashSet<BridjResourceBase> exclusions)
    {
        if (!exclusions.Contains(this))
        {
            List<BridjResourceBase> result = new() { this };
            result.AddRange(this.IncludedResources.SelectMany(r => r.GetPublishedResourcesExcept(exclusions.Add(this))));
            return result.AsReadOnly();
        }
        else
        {
            return Array.Empty<BridjResourceBase>();
        }
    }

    /// <summary>
    /// Resolves the reference relative to this resource before recording it.
    /// </summary>
    public void AddReference(BridjResourceReference reference, bool isInclude = false)
    {
        this.AddReference(reference.ResolveStatic(this), isInclude);
    }

    /// <summary>
    /// An include is also a reference, but included resources are additionally republished to
    /// anything that references this one.
    /// </summary>
    public void AddReference(BridjResourceBase referencedResource, bool isInclude = false)
    {
        this.ReferencedResources.Add(referencedResource);
        if (isInclude)
        {
            this.IncludedResources.Add(referencedResource);
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate name, for example a block "x" beside a file x.jsonc.
    /// Scanning the child immediately makes the whole subtree scan depth-first.
    /// </summary>
    private void AddChild(BridjResource child)
    {
        this.Children.Add(child.ResourceName, child);
        child.EnsureHierarchyScanComplete();
        this.Output.ReportDiagnosticInfo("Added " + child.ResourceName);
    }

    /// <summary>
    /// A folder's own JSON lives in _global.jsonc when present; otherwise the folder path itself is
    /// returned.
    /// </summary>
    private static string GetSourceFile(BridjResourceLevel level, string sourcePath)
    {
        if (level.IsFolderBase())
        {
            string globalPath = Path.Combine(sourcePath, "_global.jsonc");
            if (File.Exists(globalPath))
            {
                return globalPath;
            }
        }
        return sourcePath;
    }

    protected static JsonElement ReadSourceJson(BridjResourceLevel level, string sourcePath)
    {
        if (!level.IsFileBase()) throw new InvalidOperationException("This constructor can only be used at file and folder level");
        string path = GetSourceFile(level, sourcePath);
        // A folder without _global.jsonc has a directory path here, so File.Exists is false and it
        // gets an empty object.
        if (File.Exists(path))
        {
            using var stream = File.OpenRead(path);
            return JsonSerializer.Deserialize<JsonElement>(stream, JsonOptions);
        }
        else
        {
            return JsonSerializer.Deserialize<JsonElement>("{}");
        }
    }

    /// <summary>
    /// Dispatches each top-level property by its first character. Lowercase means a child block and
    /// '#' a directive. Uppercase, '@' or '_' means a record set. "$schema" and "$plural" are ignored, and
    /// anything else is fatal. Passes supply only the callbacks they need.
    /// </summary>
    private void IterateSourceObject(
        Action<string, JsonElement>? onChildBlock = null,
        Action<IBridjDirectiveHandler, string, JsonElement>? onDirective = null,
        Action<IBridjRecordDefinition, string, JsonElement>? onRecordSet = null)
    {
        foreach (var item in this.SourceJson.EnumerateObject())
        {
            switch (item.Name[0])
            {
                case >= 'a' and <= 'z':
                    onChildBlock?.Invoke(item.Name, item.Value);
                    break;
                case '#':
                    // The guard keeps directive lookup, and its unknown-directive warning, out of
                    // passes that do not handle directives.
                    if (onDirective != null)
                    {
                        var (directive, directiveContent) = this.GetDirective(item.Name);
                        onDirective.Invoke(directive, directiveContent, item.Value);
                    }
                    break;
                case >= 'A' and <= 'Z':
                case '@':
                case '_':
                    // With a null callback the ?. skips evaluating the arguments, so definitions
                    // are looked up only in the content pass, after all definitions exist.
                    onRecordSet?.Invoke(this.GetRecordDefinition(item.Name), item.Name, item.Value);
                    break;
                case '$' when item.Name is "$schema" or "$plural":
                    break;
                default:
                    throw Output.ReportFatalError("Unknown property " + item.Name);
            }
        }
    }

    public void EnsureHierarchyScanComplete()
    {
        if (this.IsHierarchyScanComplete)
        {
            return;
        }

        // 1. Scan local source JSON's objects, and add any children - fast pass
        this.IterateSourceObject(
            onChildBlock: (name, value) => this.AddChild(new BridjResource(this, BridjResourceLevel.Block, this.SourcePath, name, value)));

        // 2. Look at the file system to find any more sub-folders and .jsonc files to add as children
        if (this.IsFolderBase)
        {
            // Recursively find all child folders and all .jsonc files in those folders
            DirectoryInfo folder = new(this.SourcePath);

            foreach (DirectoryInfo subfolder in folder.GetDirectories())
            {
                this.AddChild(new BridjResource(this, BridjResourceLevel.Folder, subfolder.FullName, subfolder.Name, null));
            }

            foreach (FileInfo file in folder.GetFiles("*.jsonc"))
            {
                // Skips underscore files, including _global.jsonc, which is the folder's own
                // source rather than a child.
                if (file.Name.StartsWith('_'))
                {
                    continue;
                }

                string name = Path.GetFileNameWithoutExtension(file.Name);
                // Names with a further dot are skipped; "x.schema.jsonc" gives "x.schema" and is
                // not added.
                if (name.Contains('.'))
                {
                    continue;
                }

                this.AddChild(new BridjResource(this, BridjResourceLevel.File, file.FullName, name, null));
            }
        }

        this.IsHierarchyScanComplete = true;
    }

    public void EnsureDirectiveProcessingComplete()
    {
        if (this.IsDirectiveProcessingComplete)
        {
            return;
        }

        // Ensure all earlier work is done
        this.EnsureHierarchyScanComplete();

        // PRINCIPLE: Do not start complex analysis here
        this.IterateSourceObject(
            onDirective: (handler, arg, content) => handler.ApplyDirective(this, arg, content));

        // Then the children
        foreach (BridjResource child in this.Children.Values)
        {
            child.EnsureDirectiveProcessingComplete();
        }

        this.IsDirectiveProcessingComplete = true;
    }

    /// <summary>
    /// Does no work of its own beyond forcing the directive pass on the whole subtree and marking
    /// it done.
    /// </summary>
    public void EnsureTypeConstructionComplete()
    {
        if (this.IsTypeConstructionComplete)
        {
            return;
        }

        this.EnsureDirectiveProcessingComplete();

        // PRINCIPLE: Now that all the resource folders and all the definitions are known, can start complex analysis

        // Then the children
        foreach (BridjResource child in this.Children.Values)
        {
            child.EnsureTypeConstructionComplete();
        }

        this.IsTypeConstructionComplete = true;
    }

    public void EnsureContentLoadingComplete()
    {
        // PRINCIPLE: Do not start expensive records loading until schemas are known
        if (this.IsContentLoadingComplete)
        {
            return;
        }

        this.EnsureTypeConstructionComplete();

        // Directives are completed and record sets loaded in property order; a duplicate
        // record-set name would make Dictionary.Add throw.
        this.IterateSourceObject(
            onDirective: (handler, arg, content) => handler.CompleteDirective(this, arg, content),
            onRecordSet: (definition, name, content) => this.RecordSets.Add(name, this.LoadRecordSet(definition, name, content)));

        // Then the children
        foreach (BridjResource child in this.Children.Values)
        {
            child.EnsureContentLoadingComplete();
        }

        this.IsContentLoadingComplete = true;
    }

    private (IBridjDirectiveHandler Directive, string Content) GetDirective(string propertyName)
    {
        // Splits at the first dot only: "#use.a.b" gives directive "use" with content "a.b", and
        // "#use" gives null content.
        string[] parts = propertyName.Split('.', 2);
        // Take off the '#' - we checked that already
        string directiveName = parts[0][1..];
        string directiveContent = parts.ElementAtOrDefault(1);
        IBridjDirectiveHandler? result;
        // An unknown directive is registered once as an IgnoreDirective, so later passes find it
        // and the warning is reported only once.
        if (!this.RootResource.KnownDirectives.TryGetValue(directiveName, out result))
        {
            this.Output.ReportWarning("Unknown directive: #" + directiveName);
            result = new IgnoreDirective(directiveName);
            this.RootResource.AddDirective(result);
        }
        return (result, directiveContent);
    }

    private BridjRecordSet LoadRecordSet(
        IBridjRecordDefinition definition,
        string namePlural,
        JsonElement content)
    {
        // A JSON object becomes a set keyed by name and an array a numbered set; any other value
        // kind is fatal.
        return content.ValueKind switch
        {
            JsonValueKind.Object => this.LoadRecordSetNamed(definition, namePlural, content),
            JsonValueKind.Array => this.LoadRecordSetNumbered(definition, namePlural, content),
            _ => throw this.Output.ReportFatalError($"Invalid record set {namePlural}:{content}")
        };
    }

    private BridjRecordSet LoadRecordSetNamed(
        IBridjRecordDefinition definition,
        string namePlural,
        JsonElement obj)
    {
        BridjRecordSetNamed recordSet = new(this, definition, namePlural);
        recordSet.InitFromObject(obj);
        return recordSet;
    }

    private BridjRecordSet LoadRecordSetNumbered(
        IBridjRecordDefinition definition,
        string namePlural,
        JsonElement arr)
    {
        BridjRecordSetNumbered recordSet = new(this, definition, namePlural);
        recordSet.InitFromArray(arr);
        return recordSet;
    }

    public void AddDefinition(IBridjRecordDefinition definition)
    {
        // Keyed by plural name; a second definition with the same name in one resource throws,
        // while equal names in other resources are shadowed by scope order.
        this.Definitions.Add(definition.NamePlural, definition);
    }

    public IBridjRecordDefinition GetRecordDefinition(string name)
    {
        // The first scope resource holding the name wins, so a local definition hides one from a
        // referenced or inherited resource.
        foreach (BridjResourceBase resource in this.GetScopeResources())
        {
            if (resource.Definitions.TryGetValue(name, out var result))
            {
                return result;
            }
        }
        throw this.Output.ReportFatalError("No definition found for " + name);
    }

    public void AddAlias(BridjAliasDefinition definition)
    {
        this.Aliases.Add(definition.Alias, definition);
    }

    public BridjAliasDefinition GetAlias(string alias)
    {
        // Searches the same scope order as definitions; a missing alias is fatal.
        foreach (BridjResourceBase resource in this.GetScopeResources())
        {
            if (resource.Aliases.TryGetValue(alias, out var result))
            {
                return result;
            }
        }
        throw this.Output.ReportFatalError("No such alias " + alias);
    }

    // Data

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        AllowTrailingCommas = true,
        ReadCommentHandling = JsonCommentHandling.Skip
    };

    /// <summary>
    /// Stands in for an unknown directive name so it can be registered and applying it does
    /// nothing.
    /// </summary>
    private sealed class IgnoreDirective : IBridjDirectiveHandler
    {
        private readonly string directive;

        public IgnoreDirective(string directive)
        {
            this.directive = directive;
        }

        public string Directive => this.directive;

        public void ApplyDirective(BridjResourceBase resource, string arg, JsonElement content)
        {
        }
    }
}
