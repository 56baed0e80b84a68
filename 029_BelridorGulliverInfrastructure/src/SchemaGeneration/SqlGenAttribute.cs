/*
 * Written for the build: 007's WindowType marks its database read and write methods with
 * [SqlGen(OperationTypeMask...)], imported from this namespace, but the first commit declares it
 * nowhere. A marker that names the SQL operations a method stands for; nothing in the program
 * reads it at run time.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.SchemaGeneration
{
    /// <summary>The SQL operations a marked method stands for; they combine.</summary>
    [Flags]
    public enum OperationTypeMask
    {
        Get = 1,
        Add = 2,
        Update = 4
    }

    /// <summary>Marks a method that reads or writes a domain object's columns.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SqlGenAttribute : Attribute
    {
        public SqlGenAttribute(OperationTypeMask operations)
        {
            Operations = operations;
        }

        public OperationTypeMask Operations { get; }
    }
}
