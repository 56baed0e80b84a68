/*
 * The attribute on AssignmentCommandParameterType members: whether the parameter is read-only, the
 * string id of its name, and the unit shown after its value ("%", "°" or none). Declared nowhere in
 * the first commit; written from its callers (033 reads IsReadOnly).
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AssignmentCommandParameterInformationAttribute : I18NInformationAttributeBase
    {
        public AssignmentCommandParameterInformationAttribute(bool isReadOnly, int stringId, string unit)
            : base(stringId)
        {
            IsReadOnly = isReadOnly;
            Unit = unit;
        }

        public bool IsReadOnly { get; }

        public string Unit { get; }
    }
}
