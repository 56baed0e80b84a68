/*
 * Field attribute, allowed at most once per field, that records whether a connection is local-only
 * and which remote access level applies. Both values are fixed in the constructor.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    [AttributeUsage(AttributeTargets.Field,
        AllowMultiple=false)]
    public class RuntimeServerConnectionAttribute : Attribute
    {
        public RuntimeServerConnectionAttribute(
            bool localOnlyConnection,
            RuntimeServerRemoteAccessLevel accessLevel)
        {
            this.LocalOnlyConnection = localOnlyConnection;
            this.AccessLevel = accessLevel;
        }

        public bool LocalOnlyConnection { get; private set; }
        public RuntimeServerRemoteAccessLevel AccessLevel { get; private set; }
    }
}
