/*
 * Written for the build: OneTimeSchedule takes the names of its properties for the property-changed events from
 * this class, which the first commit declares nowhere. GetPropertyName returns the name of the property that the
 * lambda reads (m => m.Month gives "Month"), as nameof would.
 */
using System;
using System.Linq.Expressions;

namespace Belridor.Gulliver.DomainObjects
{
    public static class DomainConstants
    {
        public static string GetPropertyName<T>(Expression<Func<T, object>> property)
        {
            // A value-typed property is boxed, so the body is a conversion around the member access.
            Expression body = property.Body is UnaryExpression conversion ? conversion.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
