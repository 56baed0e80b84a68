/*
 * Keeps alert counts grouped by scope, where AddToMap and the copy constructor take the scope of
 * each alert type from its AlertScopeAttribute through GetAlertScope. Counts are added and
 * subtracted in place. The map is stored as bytes with BinaryFormatter and read back through a
 * binder that admits only the map's own types and the generic dictionary types it is built from.
 * Equality compares the nested counts entry by entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Belridor.Gulliver.Infrastructure.AlertFramework;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    [Serializable]
    public class AlertCountMap : Dictionary<AlertScopeType, Dictionary<AlertTypes, uint>>
    {
        public AlertCountMap() : base() { }
        /// <summary>
        /// Copies by replaying every entry through AddToMap, so each type is filed under the scope
        /// its attribute gives now rather than the key it had in the source; the inner dictionaries
        /// are new, not shared.
        /// </summary>
        public AlertCountMap(AlertCountMap alertCountMap)
        {
            foreach (AlertScopeType scope in alertCountMap.Keys )
            {
                foreach( AlertTypes type in alertCountMap[scope].Keys)
                {
                    AddToMap(type, alertCountMap[scope][type]);
                }
            }
        }

        [Obsolete]
        protected AlertCountMap(SerializationInfo info, System.Runtime.Serialization.StreamingContext ctx)
            : base(info, ctx)
        {
        }

        public static byte[] ConvertToByteArray(AlertCountMap alertCountMap)
        {
            using (var ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, alertCountMap);
                return ms.ToArray();
            }
        }

        public static AlertCountMap CreateFromByteArray(byte[] bytes)
        {
            using (var ms = new MemoryStream(bytes))
            {
                var bf = new BinaryFormatter();
                // With this binder, an unknown or unlisted type named in the stream stops
                // deserialization with SerializationException before that type is created.
                bf.Binder = new AlertCountMapBinder();
                return (AlertCountMap)bf.Deserialize(ms);
            }
        }

        /// <summary>
        /// Equal when both maps have the same scopes and each scope holds the same alert types with
        /// the same counts; a stored zero still counts as an entry, so a map holding one type at 0
        /// differs from an empty map.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj is AlertCountMap == false)
                return false;

            bool isEqual = false;

            AlertCountMap alertCountMap = obj as AlertCountMap;

            // Scope counts are compared first, so checking that each of obj's scopes exists here
            // is enough to rule out extra scopes on either side; the inner count check does the
            // same for alert types.
            if (this.Count == alertCountMap.Count)
            {
                isEqual = true;
                foreach (KeyValuePair<AlertScopeType, Dictionary<AlertTypes, uint>> pair in alertCountMap)
                {
                    if (this.TryGetValue(pair.Key, out _) == true)
                    {
                        if (alertCountMap.ContainsKey(pair.Key) == true && this[pair.Key].Count == alertCountMap[pair.Key].Count)
                        {
                            foreach (KeyValuePair<AlertTypes, uint> pair2 in alertCountMap[pair.Key])
                            {
                                uint countValue;
                                if (this[pair.Key].TryGetValue(pair2.Key, out countValue) == true)
                                {
                                    if (pair2.Value != countValue)
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return isEqual;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Adds to an existing count, and a new scope gets a fresh inner dictionary. Example:
        /// adding type T of scope S with 2 and then with 3 leaves this[S][T] at 5.
        /// </summary>
        internal void AddToMap(AlertTypes alertType, uint count)
        {
            var scope = alertType.GetAlertScope();
            if (this.ContainsKey(scope))
            {
                if (this[scope].ContainsKey(alertType))
                {
                    this[scope][alertType] += count;
                }
                else
                {
                    this[scope][alertType] = count;
                }
            }
            else
            {
                var innerMap = new Dictionary<AlertTypes, uint>();
                innerMap[alertType] = count;
                this[scope] = innerMap;
            }

        }

        /// <summary>
        /// Does nothing when the scope or type is absent, and leaves an entry in place when its
        /// count reaches 0, which Equals then still sees.
        /// </summary>
        internal void RemoveFromMap(AlertTypes alertType, uint count)
        {
            var scope = alertType.GetAlertScope();
            if (this.ContainsKey(scope) && this[scope].ContainsKey(alertType))
            {
                this[scope][alertType] -= count;
            }
        }

        private sealed class AlertCountMapBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Rebuilds the type from the names in the stream without throwing; an unresolvable
                // name gives null and is rejected the same way as a disallowed type.
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || IsAllowed(type) == false)
                {
                    throw new SerializationException("Unexpected type in alert count data: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Allows the map, both enums, uint, arrays of allowed elements, and generic
            /// Dictionary, KeyValuePair and equality-comparer types from the core collections
            /// assembly, but the generic types only when every type argument is itself allowed,
            /// checked recursively. Example: Dictionary&lt;AlertTypes, uint&gt; passes;
            /// Dictionary&lt;AlertTypes, string&gt; fails on string.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                if (type == typeof(AlertCountMap) || type == typeof(AlertScopeType) || type == typeof(AlertTypes) || type == typeof(uint))
                {
                    return true;
                }
                if (type.IsGenericType && type.Namespace == "System.Collections.Generic" && type.Assembly == typeof(Dictionary<,>).Assembly)
                {
                    var definition = type.GetGenericTypeDefinition();
                    if (definition == typeof(Dictionary<,>) || definition == typeof(KeyValuePair<,>) || definition.Name.EndsWith("EqualityComparer`1", StringComparison.Ordinal))
                    {
                        return type.GetGenericArguments().All(IsAllowed);
                    }
                }
                return false;
            }
        }
    }
}
