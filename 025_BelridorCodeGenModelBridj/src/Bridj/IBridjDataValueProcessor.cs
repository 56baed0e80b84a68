/*
 * Lets data value building report diagnostics and resolve keyed references into SQL values.
 */
using Belridor.CodeGen.ModelBridj.Sql;

namespace Belridor.CodeGen.ModelBridj.Bridj;

public interface IBridjDataValueProcessor {
    IBridjOutput Output { get; }
    bool TryResolveReference(string prefix, string typeName, string key, out SqlValue value);
}
