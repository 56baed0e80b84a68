/*
 * Builds, once, the list of concrete request and response message types in this assembly, for use
 * as known types by the serializers. A single shared instance is used. GetKnownTypes starts from
 * RequestCommuniqueBase and ResponseCommuniqueBase and walks their subclasses. Abstract subclasses
 * are searched in turn, generic subclasses are closed over every type argument that fits their
 * constraint, and all other subclasses are collected. The resulting array is kept in knownTypes
 * and returned on every later call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Communique;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    public class SerializableTypeGenerator
    {
        #region SINGLETON

        /// <summary>
        /// Created during static initialisation, so Instance never returns null.
        /// </summary>
        private static SerializableTypeGenerator instance = 
            new SerializableTypeGenerator();

        private SerializableTypeGenerator()
        {
        }

        public static SerializableTypeGenerator Instance
        {
            get { return instance; }
        }

        #endregion SINGLETON

        private Type[] knownTypes;

        #region PUBLIC INTERFACE

        /// <summary>
        /// Knowns the types for serialization using the <see cref="SoapIncludeAttribute"/> and <see cref="XmlIncludeAttribute"/>
        /// attributes.
        /// This function uses reflection to find all communique message types.
        /// </summary>
        /// <returns>A System.Type[] filled with concrete implementations of RequestCommuniqueBase and ResponseCommuniqueBase.</returns>
        public Type[] GetKnownTypes()
        {
            // The reflection scan runs only while knownTypes is null. Later calls return the same
            // array instance.
            if (knownTypes == null)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                List<Type> serializedTypes = new List<Type>();

                // Request types are collected first and response types after them, all in the same
                // working list.
                GetAllDerivedTypesOfBaseTypeRecursively(executingAssembly, typeof(RequestCommuniqueBase), serializedTypes);
                GetAllDerivedTypesOfBaseTypeRecursively(executingAssembly, typeof(ResponseCommuniqueBase), serializedTypes);

                knownTypes = serializedTypes.ToArray();
            }
            return knownTypes;
        }

        #endregion PUBLIC INTERFACE

        #region HELPERS

        private void GetAllDerivedTypesOfBaseTypeRecursively(
            Assembly assembly,
            Type baseType,
            List<Type> workingList)
        {
            IEnumerable<Type> types;
            // For a generic base, every type whose base is built from the same generic definition
            // matches, whatever its type arguments. This branch does not filter on IsPublic.
            if (baseType.IsGenericType)
            {
                types = from type in assembly.GetTypes()
                    select new {type, typesBaseType = type.BaseType}
                    into a
                    where
                        (a.typesBaseType != null &&
                         a.typesBaseType.IsGenericType &&
                         a.typesBaseType.GetGenericTypeDefinition() == baseType.GetGenericTypeDefinition())
                    select a.type;
            }
            else
            {
                // For a non-generic base, only direct public subclasses match. Nested types have
                // IsPublic false and are therefore skipped.
                types = from type in assembly.GetTypes()
                    where type.BaseType == baseType &&
                          type.IsPublic
                    select type;
            }

            foreach (Type type in types)
            {
                if (type.IsAbstract)
                {
                    // The abstract type becomes the new base, so the search goes down another
                    // level. If that type is generic, the generic branch above is used.
                    GetAllDerivedTypesOfBaseTypeRecursively(assembly, type, workingList);
                }
                else if (type.IsGenericType)
                {
                    // A concrete generic definition cannot be serialized as it is, so it is
                    // replaced by its closed forms.
                    GetAllTypesForGenericType(assembly, type, workingList);
                }
                else
                {
                    workingList.Add(type);
                }
            }
        }

        private void GetAllTypesForGenericType(
            Assembly assembly,
            Type genericType,
            List<Type> workingList)
        {
            // Only the first type parameter's constraints are read, and MakeGenericType gets one
            // argument, so the generic type must have exactly one type parameter. A parameter with
            // no constraints matches every public, concrete, non-generic type in the assembly,
            // because All over an empty array is true.
            Type[] typeConstraints = genericType.GetGenericArguments().First().GetGenericParameterConstraints();
            workingList.AddRange(
                from type in assembly.GetTypes()
                where typeConstraints.All(constraintType => constraintType.IsAssignableFrom(type)) &&
                      type.IsPublic && !type.IsAbstract && !type.IsGenericType
                select genericType.MakeGenericType(type));
        }

        #endregion HELPERS
    }
}
