/*
 * Written for the build: ValidateOccSensorsAssignmentOnMyRoomRule is marked with its display name and
 * description keys through [I18NStringKey(...)], but the first commit declares no such attribute. A
 * marker that keeps the string key; nothing reads it.
 */
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal sealed class I18NStringKeyAttribute : Attribute
    {
        public I18NStringKeyAttribute(string stringKey)
        {
            StringKey = stringKey;
        }

        /// <summary>The string key the class is marked with.</summary>
        public string StringKey { get; }
    }
}
