/*
 * Identifies which of the two info databases is meant.
 */
namespace Belridor.CodeGen.ModelBridj.Integration;

public enum InfoDatabase {
    ModelInfo,
    ReferenceInfo
}
