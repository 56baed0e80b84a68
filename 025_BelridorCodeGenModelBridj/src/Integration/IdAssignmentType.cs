/*
 * Names the kinds of database identifier assignment a record can have.
 */
using System.Collections.Immutable;
using Belridor.CodeGen.ModelBridj.Bridj;
using Belridor.CodeGen.ModelBridj.Sql;

namespace Belridor.CodeGen.ModelBridj.Integration;

public enum IdAssignmentType {
    Cached,
    Auto,
    Specified,
    Ref,
    Max,
    Used
}
