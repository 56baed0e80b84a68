/*
 * Links other enum members to a report kind through an attribute that names a report function
 * type. The constructor resolves the function type to the first ReportType with that function, and
 * falls back to None if there is none. The two static helpers use reflection to find the named
 * member of an enum value and read its first ReportTypeAttribute. One helper checks that the kind
 * is among the supported report types. The other returns the kind itself. A member with no
 * attribute counts as valid in the first helper and gives None in the second.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.ReportingFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ReportTypeAttribute : Attribute
    {
        public ReportType Value { get; set; }

        public ReportTypeAttribute(ReportFunctionType reportFunctionType)
        {
            // If several report types share the function type, the first one in Values order is
            // chosen.
            var applicableType = ReportType.Values.FirstOrDefault(type => type.ReportFunctionType == reportFunctionType);
            Value = applicableType ?? ReportType.None;
        }

        public static bool IsValidForCurrentProduct(Enum enumValue)
        {
            var fieldInfo = enumValue.GetType().GetMember(enumValue.ToString()).FirstOrDefault();
            bool isValid = true;

            //If no attribute is specified, then the value is always applicable
            if (fieldInfo != default(System.Reflection.MemberInfo))
            {
                var attributes = Attribute.GetCustomAttributes(fieldInfo, typeof(ReportTypeAttribute));

                if (attributes != null && attributes.Length > 0)
                {
                    var attr = attributes.OfType<ReportTypeAttribute>().FirstOrDefault();
                    if (attr != null)
                    {
                        // The attribute's resolved kind may be None when no report has the
                        // function type. In that case this gives true only if None is itself in
                        // the supported set.
                        isValid = ReportType.SupportedReportTypes.Contains(attr.Value);
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Uses the same member and attribute lookup as IsValidForCurrentProduct but returns the
        /// kind instead of a yes/no answer. None covers both a missing attribute and an unmatched
        /// member.
        /// </summary>
        public static ReportType GetValue(Enum enumValue)
        {
            var fieldInfo = enumValue.GetType().GetMember(enumValue.ToString()).FirstOrDefault();
            ReportType reportType = ReportType.None;

            if (fieldInfo != default(System.Reflection.MemberInfo))
            {
                var attributes = Attribute.GetCustomAttributes(fieldInfo, typeof(ReportTypeAttribute));

                if (attributes != null && attributes.Length > 0)
                {
                    var attr = attributes.OfType<ReportTypeAttribute>().FirstOrDefault();
                    if (attr != null)
                    {
                        reportType = attr.Value;
                    }
                }
            }
            return reportType;
        }
    }
}
