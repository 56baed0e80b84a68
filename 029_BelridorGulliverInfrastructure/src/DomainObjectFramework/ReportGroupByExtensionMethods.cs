/*
 * Helpers for ReportGroupBy: one tells whether a grouping is by area, and the other reads a sort
 * position from the SortingAttribute on the enum field.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class ReportGroupByExtensionMethods
    {
        public static bool IsGroupByArea(this ReportGroupBy reportGroupBy)
        {
            // Sheet counts as area grouping along with ParentArea and ChildArea.
            return reportGroupBy == ReportGroupBy.ParentArea || reportGroupBy == ReportGroupBy.ChildArea || reportGroupBy == ReportGroupBy.Sheet;
        }

        /// <summary>
        /// Requires every ReportGroupBy member to carry a SortingAttribute, because a missing
        /// attribute leaves sortingAttr null. A value not defined in the enum has no name, so the
        /// GetField call cannot find a field.
        /// </summary>
        public static int GetSortingOrder(this ReportGroupBy reportGroupBy)
        {
            var enumName = Enum.GetName(typeof(ReportGroupBy), reportGroupBy);
            System.Reflection.FieldInfo fieldInfo = typeof(ReportGroupBy).GetField(enumName);

            SortingAttribute sortingAttr = (SortingAttribute)Attribute.GetCustomAttribute(fieldInfo, typeof(SortingAttribute));
            return sortingAttr.SortOrder;
        }
    }
}
