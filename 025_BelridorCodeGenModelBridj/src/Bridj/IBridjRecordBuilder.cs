/*
 * A builder receives each record with its key and a top-level flag, and one final call when
 * building ends. A provider may return null.
 */
namespace Belridor.CodeGen.ModelBridj.Bridj;

public interface IBridjRecordBuilder {
    void BuildRecord(BridjBuildContext context, bool isTopLevel, string recordKey, BridjRecordValue recordValue);
    void BuildFinished(BridjBuilder builder);
};

public interface IBridjRecordBuilderProvider {
    IBridjRecordBuilder? GetRecordBuilder(BridjBuilder builder, IBridjRecordDefinition definition);
}
