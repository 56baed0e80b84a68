/*
 * Extension method that returns true for the Template and Manual programming types and false for
 * every other value.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public static class ButtonGroupProgrammingTypeExtensionMethods
    {
        public static Boolean IsTemplateProgramming(this ButtonGroupProgrammingType buttonGroupProgrammingType)
        {
            return buttonGroupProgrammingType == ButtonGroupProgrammingType.Template ||
                   buttonGroupProgrammingType == ButtonGroupProgrammingType.Manual;
        }
    }
}
