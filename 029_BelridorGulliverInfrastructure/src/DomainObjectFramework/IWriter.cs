/*
 * Defines the contract a serialiser implements so that domain objects can emit their state as
 * named properties. It has one Write overload for each supported value type, including nullable,
 * array, network-address, date, image and delegate values. Besides the per-property writes,
 * Initialize takes an ObjectType, PerformWrites takes an IDomainObject and FinalizeWriter takes
 * nothing. The interface itself does not enforce any order of calls.
 */
using System;
using System.Drawing;
using System.Net;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public interface IWriter
    {
        void Write(string propertyName, ObjectType objectType);
        void Write(string propertyName, bool propertyValue);
        void Write(string propertyName, bool? propertyValue);
        void Write(string propertyName, byte propertyValue);
        void Write(string propertyName, sbyte propertyValue);
        void Write(string propertyName,byte[] propertyValue);
        void Write(string propertyName, byte? propertyValue);
        void Write(string propertyName, ushort propertyValue);
        void Write(string propertyName, ushort? propertyValue);
        void Write(string propertyName, short propertyValue);
        void Write(string propertyName, short? propertyValue);
        void Write(string propertyName, uint propertyValue);
        void Write(string propertyName, uint? propertyValue);
        /// <summary>
        /// A plain int has no overload of its own, so an int variable passed to Write binds to this
        /// nullable form through the implicit int-to-int? conversion.
        /// </summary>
        void Write(string propertyName, int? propertyValue);
        void Write(string propertyName, ulong propertyValue);
        void Write(string propertyName, string propertyValue);
        /// <summary>
        /// The extra flag lets callers choose the ASCII path for each property, while the
        /// two-argument form leaves that choice to the implementation.
        /// </summary>
        void Write(string propertyName, string propertyValue, bool sendInAsciiFormat);
        void Write(string propertyName, Guid propertyValue);
        void Write(string propertyName, Guid? propertyValue);
        void Write(string propertyName, IPAddress propertyValue);
        void Write(string propertyName, uint[] propertyValue);
        void Write(string propertyName, DateTime propertyValue);
        void Write(string propertyName, DateTime? propertyValue);
        void Write(string propertyName, Image propertyValue);
        void WriteDouble(string propertyName, double propertyValue);
        void WriteDouble(string propertyName, double? propertyValue);
        void Write(string propertyName, PropertyDelegate<uint> propertyDel);
        void Write(string propertyName, PropertyDelegate<uint?> propertyDel);
        void Write(string propertyName, PropertyDelegate<ushort> propertyDel);
        void Initialize(ObjectType objectType);
        void PerformWrites(IDomainObject obj);
        void FinalizeWriter();
    }
}
