using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Media3D;
using System.Windows;
using System.Diagnostics;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Various useful methods for producing readable diagnostic strings
    /// of objects, types and stack traces.
    /// </summary>
    public static class DebugUtilities
    {
        static readonly Lazy<ImmutableDictionary<Type, string>> builtInTypes = new Lazy<ImmutableDictionary<Type, string>>(() => new Dictionary<Type, string>
        {
            { typeof(void), "void" },
            { typeof(string), "string" },
            { typeof(bool), "bool" },
            { typeof(char), "char" },
            { typeof(byte), "byte" },
            { typeof(sbyte), "sbyte" },
            { typeof(short), "short" },
            { typeof(ushort), "ushort" },
            { typeof(int), "int" },
            { typeof(uint), "uint" },
            { typeof(long), "long" },
            { typeof(ulong), "ulong" },
            { typeof(float), "float" },
            { typeof(double), "double" },
        }.ToImmutableDictionary());

        /// <summary>
        /// Converts the object into a diagnostic string.
        ///
        /// For special-cases like System.Type, System.MethodInfo, System.Delegate,
        /// System.Collections.IEnumerable, System.Enum and TypeSafeEnum it will use more appropriate semantics.
        /// </summary>
        public static string ToDebugString(this object? obj) => obj switch
        {
            null => "<null>",
            string s => s,
            Type t => ToDebugString(t),
            MethodInfo m => ToDebugString(m),
            Delegate del => ToDebugString(del),
            IEnumerable l => ToDebugString(l),
            Enum e => ToDebugString(e),
            TypeSafeEnum tse => ToDebugString(tse),
            _ => obj.ToString()!
        };

        /// <summary>
        /// Returns a string that represents the provided Type in the C# language.
        /// </summary>
        public static string ToDebugString(this Type type)
        {
            if (builtInTypes.Value.TryGetValue(type, out var s))
            {
                return s;
            }

            if (type.IsArray)
            {
                return ToDebugString(type.GetElementType()!) + "[]";
            }

            if (type.IsConstructedGenericType)
            {
                if (type.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    return ToDebugString(type.GetGenericArguments()[0]) + "?";
                }

                if (type.GetGenericTypeDefinition().FullName!.StartsWith("System.ValueTuple`"))
                {
                    return "(" + ToItemsDebugString(type.GetGenericArguments(), ",") + ")";
                }

                return removeGenericSuffix(type.Name) + "<" + ToItemsDebugString(type.GetGenericArguments(), ",") + ">";
            }

            if (type.IsGenericTypeDefinition)
            {
                // Count = 1 yields ""
                // Count = 2 yields ","
                // Count = 3 yields ",,"
                // etc.
                return removeGenericSuffix(type.Name) + "<" + new string(',', type.GetGenericArguments().Length - 1) + ">";
            }

            return type.Name;

            static string removeGenericSuffix(string str) =>
                str.IndexOf('`') is var i && i >= 0 ? str.Substring(0, i) : str;
        }

        /// <summary>
        /// Returns a string suitable for diagnostics listing the DeclarationType and
        /// Name of the method it was passed.
        /// </summary>
        public static string ToDebugString(this MethodInfo method) =>
            method.DeclaringType!.ToDebugString() + "." + method.Name;

        public static string ToDebugString(this Delegate action) =>
            (action.Target?.GetType() ?? action.Method.DeclaringType!).ToDebugString() + "." + action.Method.Name;

        /// <summary>
        /// Returns a string that is like the C# code to refer to the given Enum's
        /// value. i.e. SomeEnumType.MyValue.
        /// </summary>
        public static string ToDebugString(this Enum enumValue) =>
            $"{ToDebugString(enumValue.GetType())}.{enumValue}";
        /// <summary>
        /// Returns a string that is like the C# code to refer to the given Enum's
        /// value. i.e. SomeEnumType.MyValue.
        /// </summary>
        public static string ToDebugString(this TypeSafeEnum enumValue) =>
            $"{ToDebugString(enumValue.GetType())}.{enumValue}";

        /// <summary>
        /// Returns a string that displays the items of the IEnumerable as a list.
        /// </summary>
        public static string ToDebugString(this IEnumerable items) =>
            "[" + ToItemsDebugString(items, ", ") + "]";

        /// <summary>
        /// Returns a string that displays the items of the IEnumerable separated by
        /// the given separator.
        /// </summary>
        public static string ToItemsDebugString(this IEnumerable items, string sep) =>
            string.Join(sep, items.Cast<object?>().Select(ToDebugString));

        public static string GetFilteredStackTrace(int skip = 0)
        {
            IEnumerable<string> filterStackLines(IEnumerable<string> lines) =>
                lines.Where(line => isApplicationStackLine(line.TrimStart()));

            return string.Join(Environment.NewLine, filterStackLines(Environment.StackTrace.Split("\r\n").Skip(2 + skip)));

            static bool isApplicationStackLine(string line) =>
                /* Filter out the noisy framework calls */
                !line.StartsWith("at System.") &&
                !line.StartsWith("at Microsoft.") &&
                !line.StartsWith("at MS.");
        }

        public static TraceHelper Trace(params object?[] objects) =>
            new TraceHelper(Environment.NewLine + ToItemsDebugString(objects, " ") + Environment.NewLine + GetFilteredStackTrace(1));

        public static TraceHelper TraceMinimal(params object?[] objects) =>
            new TraceHelper(ToItemsDebugString(objects, " "));

        public readonly struct TraceHelper
        {
            readonly string str;

            internal TraceHelper(string str)
            {
                this.str = str;
            }

            public override string ToString() =>
                str;
        }
    }
}
