/*
 * The levels of the resource tree, from root down to macro.
 */
namespace Belridor.CodeGen.ModelBridj.Bridj;

public enum BridjResourceLevel {
    Root,
    Folder,
    File,
    Block,
    Macro
}
