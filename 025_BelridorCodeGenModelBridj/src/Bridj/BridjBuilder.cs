/*
 * Root build context that drives the whole build. It acts as its own builder, folder and file
 * context, uses "/" as its resource prefix, and throws InvalidOperationException when asked for a
 * parent or a containing macro. Record builders for a definition are gathered from every
 * registered provider on first request and then cached. The default provider supplies the
 * definition itself when it implements IBridjRecordBuilder. After the inherited build runs, each
 * cached builder is told that the build has finished.
 */

namespace Belridor.CodeGen.ModelBridj.Bridj
{
  public class BridjBuilder : BridjBuildContext
  {
    private readonly BridjResourceRoot dj;

    public BridjBuilder(BridjResourceRoot resource)
    {
      dj = resource;
      RecordBuilderProviders = [
        new SelfBuilderProvider(),
      ];
      RecordBuilders = [];
    }

    public override BridjBuilder Builder => this;
    public override BridjResourceRoot Resource => dj;
    public override string ResourcePrefix => "/";
    public override BridjBuildContext ParentContext => throw new InvalidOperationException("Root has no parent");
    public override BridjBuildContext FolderContext => this;
    public override BridjBuildContext FileContext => this;
    public override BridjMacroBuildContext ContainingMacroContext => throw new InvalidOperationException("No containing macro");

    public List<IBridjRecordBuilderProvider> RecordBuilderProviders { get; }
    private Dictionary<IBridjRecordDefinition, List<IBridjRecordBuilder>> RecordBuilders { get; }

    public IEnumerable<IBridjRecordBuilder> GetRecordBuilders(IBridjRecordDefinition definition)
    {
      // Providers are consulted only once per definition, and later calls return the cached list,
      // so providers added afterwards do not affect definitions already seen.
      if (!RecordBuilders.TryGetValue(definition, out var builders))
      {
        builders = [.. from provider in RecordBuilderProviders
                      let builder = provider.GetRecordBuilder(this, definition)
                      where builder is not null
                      select builder];
        RecordBuilders[definition] = builders;

        if (builders.Count == 0) throw Output.ReportFatalError("No builder for " + definition.NamePlural);
      };
      return builders;
    }

    private sealed class SelfBuilderProvider : IBridjRecordBuilderProvider
    {
      public IBridjRecordBuilder GetRecordBuilder(BridjBuilder builder, IBridjRecordDefinition definition) => definition as IBridjRecordBuilder;
    }

    public override void Build()
    {
      base.Build();

      // Only definitions whose builders were requested during base.Build are in the cache, so only
      // their builders receive BuildFinished.
      foreach (var builders in RecordBuilders.Values)
      {
        foreach (var builder in builders)
        {
          builder.BuildFinished(this);
        }
      }
    }
  }
}
