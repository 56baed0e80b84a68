/*
 * Written here (not in the first commit): the base of the action selectors' type-safe enums
 * (ActivateAction, DiagnosticsAction, ProgramAction), written from their callers. Each instance is
 * made with the integer code its subclass switches on (ProgramAction also hands its header, which the
 * programming selector groups by); the label, description and product rules
 * are the base enum's.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public abstract class SelectorAction : ActionSelectorTypeEnum
    {
        protected SelectorAction(int code)
        {
            Code = code;
        }

        protected SelectorAction(int code, string header) : this(code)
        {
            Header = header;
        }

        /// <summary>
        /// The code the subclass made this instance with.
        /// </summary>
        public int Code { get; }

        public string Header { get; }
    }
}
