/*
 * Classifies resource levels: root and folder are folder bases, and those plus file are file
 * bases, so every folder base is also a file base and other levels, such as Macro, are neither.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.CodeGen.ModelBridj.Bridj
{
    [SuppressMessage("Style", "IDE1006")]
    internal static class BridjExtensions
    {
        public static bool IsFolderBase(this BridjResourceLevel level)
        {
            return level is BridjResourceLevel.Root
                or BridjResourceLevel.Folder;
        }

        public static bool IsFileBase(this BridjResourceLevel level)
        {
            return level is BridjResourceLevel.Root
                or BridjResourceLevel.Folder
                or BridjResourceLevel.File;
        }
    }
}
