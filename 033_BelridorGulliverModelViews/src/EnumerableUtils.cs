/*
 * Declared nowhere in the first commit; written from its caller (KeypadButtonModelView, which
 * filters the members of an enum): every member of the enum type, in the order of their values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public static class EnumerableUtils
    {
        public static IEnumerable<T> GetEnumerator<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
