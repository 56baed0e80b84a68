/*
 * Attribute, allowed once per field, that stores a single assembly name string given at
 * construction and reads it back through AssemblyNameString.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.AssemblyNameAtt
{
    [AttributeUsage(validOn: AttributeTargets.Field, AllowMultiple = false)]
    class AssemblyNameAttribute : Attribute
    {
        public string AssemblyNameString { get; private set; }
        public AssemblyNameAttribute(string assemblyNameString)
        {
            this.AssemblyNameString = assemblyNameString;
        }
    }
}
