/*
 * Hands out AssignmentCommandParameter instances and shares one cached instance for each type and
 * value pair. When a fetch method is supplied, it builds a fresh uncached instance on every call
 * instead. The factory in use comes from a static resolver that can be replaced, so callers reach
 * it only through GetFactory.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
     internal class AssignmentCommandParameterFlyweightFactory : IAssignmentCommandParameterFlyweightFactory
    {
        internal static IAssignmentCommandParameterFlyweightFactory GetFactory()
        {
            return AssignmentCommandParameterFlyweightFactoryResolver.ResolveAssignmentCommandParameterFlyweightFactory();
        }

        /// <summary>
        /// Example: two calls with the same type and value 5 and no fetch method return the same
        /// object. The outer dictionary gets an inner map for a type the first time that type is
        /// used.
        /// </summary>
        public AssignmentCommandParameter GetAssignmentCommandParameter(AssignmentCommandParameterType type, int value, AssignmentCommandParameterFetch assignmentCommandParameterFetchMethod = null)
        {
            if(assignmentCommandParameterFetchMethod != null) return new AssignmentCommandParameter(type, value, assignmentCommandParameterFetchMethod);
            if (!acpFlyweights.ContainsKey(type))
                acpFlyweights.Add(type, new Dictionary<int, AssignmentCommandParameter>());
            if (!acpFlyweights[type].ContainsKey(value))
                acpFlyweights[type].Add(value, new AssignmentCommandParameter(type, value));
            return acpFlyweights[type][value];
        }

        internal static IAssignmentCommandParameterFlyweightFactoryResolver AssignmentCommandParameterFlyweightFactoryResolver { get; set; } = new SingletonAssignmentCommandParameterFlyweightFactory();

        private readonly Dictionary<AssignmentCommandParameterType, Dictionary<int, AssignmentCommandParameter>> acpFlyweights = new Dictionary<AssignmentCommandParameterType, Dictionary<int, AssignmentCommandParameter>>();
    }
}
