/*
 * Records one identifier number given to a typed key, and how it was assigned.
 */
namespace Belridor.CodeGen.ModelBridj.Integration;

public record IdAssignment(
    string Prefix,
    string TypeName,
    string Key,
    long IdValue,
    IdAssignmentType AssignmentType
    )
{
    /// <summary>
    /// Prefix "/#.unknown.", type Foo and key "#max" give "/#.unknown.Foo.#max".
    /// </summary>
    public string Ident => $"{Prefix}{TypeName}.{Key}";

    public override string ToString() => $"{TypeName} {IdValue} = {Ident} ({AssignmentType})";
}
