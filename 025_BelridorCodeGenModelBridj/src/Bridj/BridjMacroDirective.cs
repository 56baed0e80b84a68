/*
 * Handles the "macro" directive: the argument must start with '@', and the content becomes a macro
 * that is scanned and then registered on the resource.
 */
using System;
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj
{
    class BridjMacroDirective : IBridjDirectiveHandler
    {
        public string Directive => "macro";

        public void ApplyDirective(BridjResourceBase resource, string? arg, JsonElement content)
        {
            if (arg is null || !arg.StartsWith('@'))
            {
                throw resource.Output.ReportFatalError("Macro name must start with '@': " + arg!);
            }

            BridjMacro macro = new(resource, arg, content);

            macro.EnsureHierarchyScanComplete();
            resource.AddDefinition(macro);
        }
    }
}
