/*
 * Attaches a fixed unsigned number to a field, which can be read back through Value.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    [AttributeUsage(AttributeTargets.Field)]
    public class BACNetPropertyValueAttribute : Attribute
    {
        public uint Value { get; private set; }

        public BACNetPropertyValueAttribute(uint value)
        {
            Value = value;
        }
    }
}
