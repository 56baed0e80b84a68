/*
 * Event data reporting that a command for one property has finished: the property name, the object
 * type it applies to and the MessageResult. All three are set once by the constructor and exposed
 * read-only, so no handler can change what other handlers see.
 */
using System;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// CommandCompletedEventArgs
    /// </summary>
    public class CommandCompletedEventArgs : EventArgs
    {
        private string propertyName;

        /// <summary>
        ///  PropertyName
        /// </summary>
        public string PropertyName
        {
            get { return this.propertyName; }
        }

        private ObjectType objectType;

        /// <summary>
        ///  ObjectType
        /// </summary>
        public ObjectType ObjectType
        {
            get { return this.objectType; }
        }

        private MessageResult result;

        /// <summary>
        /// Result of the command
        /// </summary>
        public MessageResult Result
        {
            get { return this.result; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyName">property name</param>
        /// <param name="result">Result of the command</param>
        /// <param name="type">Object Type</param>
        public CommandCompletedEventArgs(string propertyName, MessageResult result, ObjectType type)
        {
            // The constructor's parameter order differs from the field order: result comes second
            // and object type last.
            this.propertyName = propertyName;
            this.result = result;
            this.objectType = type;
        }
    }
}
