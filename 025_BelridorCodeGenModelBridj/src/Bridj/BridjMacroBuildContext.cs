/*
 * Build context for one macro instance: the builder and the file and folder contexts come from the
 * parent, while the resource and the containing macro context are this macro, so nested steps
 * resolve against the macro.
 */
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj
{
    public class BridjMacroBuildContext(BridjBuildContext parentContext, BridjMacro macro, string instanceKey, BridjRecordValue record) : BridjBuildContext
    {
        public override BridjBuildContext ParentContext { get; } = parentContext;

        public BridjMacro Macro { get; } = macro;

        public string InstanceKey { get; } = instanceKey;

        public BridjRecordValue Record { get; } = record;

        public override BridjBuilder Builder => ParentContext.Builder;

        public override BridjMacro Resource => Macro;

        public override BridjBuildContext FileContext => ParentContext.FileContext;

        public override BridjBuildContext FolderContext => ParentContext.FolderContext;

        public override BridjMacroBuildContext ContainingMacroContext => this;

        /// <summary>
        /// A parent prefix "a.", plural "widgets" and key "x" give "a.widgets.x.".
        /// </summary>
        public override string ResourcePrefix => $"{ParentContext.ResourcePrefix}{Macro.NamePlural}.{InstanceKey}.";
    }
}
