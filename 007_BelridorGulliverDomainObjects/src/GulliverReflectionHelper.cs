/*
 * Written for the build: Area names the properties its association lists are kept under through this helper, which
 * the first commit declares nowhere. GetPropertyName returns the name of the property that the lambda reads
 * (() => AssignedRFIs gives "AssignedRFIs"), as nameof would; DomainConstants does the same for a lambda with a parameter.
 */
using System;
using System.Linq.Expressions;

namespace Belridor.Gulliver.DomainObjects
{
    public static class GulliverReflectionHelper
    {
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            // A value-typed property is boxed, so the body may be a conversion around the member access.
            Expression body = property.Body is UnaryExpression conversion ? conversion.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
