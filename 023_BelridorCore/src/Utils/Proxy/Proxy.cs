/*
 * Proxy<T> forwards dynamic property reads, writes, method calls and conversions to a wrapped
 * object, finding members by reflection on T, not on the object's runtime type. Each override
 * returns false when no member matches, which the dynamic binder reports as a failed bind.
 * MemoizationExtensions wrap functions so results are computed once and reused.
 */
using System;
using System.Collections.Concurrent;
using System.Dynamic;
using System.Reflection;

namespace Belridor.Core.Utils.Proxy
{
    public class Proxy<T> : DynamicObject where T : class
    {
        public Proxy(T wrapped)
        {
            if (wrapped == null)
            {
                throw new ArgumentNullException("wrapped");
            }

            Wrapped = wrapped;
        }

        protected T Wrapped { get; private set; }

        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            bool success = false;
            result = null;

            // Only public properties of T are found, not ones present only on a subclass of the
            // wrapped object.
            PropertyInfo propInfo = typeof(T).GetProperty(binder.Name);
            if (propInfo != null)
            {
                result = propInfo.GetValue(Wrapped, null);
                success = true;
            }

            return success;
        }

        public override bool TrySetMember(System.Dynamic.SetMemberBinder binder, object value)
        {
            bool success = false;

            PropertyInfo propInfo = typeof(T).GetProperty(binder.Name);
            if (propInfo != null)
            {
                propInfo.SetValue(Wrapped, value, null);
                success = true;
            }

            return success;
        }

        public override bool TryInvokeMember(System.Dynamic.InvokeMemberBinder binder, object[] args, out object result)
        {
            bool success = false;
            result = null;

            // The name must match a single public method of T; args go to Invoke unchanged.
            MethodInfo methodInfo = typeof(T).GetMethod(binder.Name);
            if (methodInfo != null)
            {
                result = methodInfo.Invoke(Wrapped, args);
                success = true;
            }

            return success;
        }

        public override bool TryConvert(System.Dynamic.ConvertBinder binder, out object result)
        {
            Type wrappedType = typeof(T);
            bool success = false;
            result = null;

            // Allowed for T or any base class or interface of T; the wrapped reference itself is
            // returned.
            if (binder.Type.IsAssignableFrom(wrappedType))
            {
                result = Wrapped;
                success = true;
            }

            return success;
        }
    }

    public static class MemoizationExtensions
    {
        public static Func<R> Memoize<R>(this Func<R> func)
        {
            R result = default(R);
            bool hasBeenCalled = false;
            return () =>
            {
                if (!hasBeenCalled)
                {
                    // Set before func runs, so if func throws, later calls return default(R)
                    // without calling it again.
                    hasBeenCalled = true;
                    result = func();
                }
                return result;
            };
        }

        public static Func<A, R> Memoize<A, R>(this Func<A, R> func)
        {
            var cache = new ConcurrentDictionary<A, R>();
            // Each Memoize call has its own cache; racing calls may run func more than once for
            // one key, and a null argument throws.
            return argument => cache.GetOrAdd(argument, func);
        }
    }
}
