/*
 * Internal factory handing out AssignmentCommandParameter objects by type and int value, with an
 * optional fetch method, plus a resolver that supplies the factory.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    internal interface IAssignmentCommandParameterFlyweightFactory
    {
        /// <summary>
        /// The fetch method defaults to null, so callers may omit it.
        /// </summary>
        AssignmentCommandParameter GetAssignmentCommandParameter(AssignmentCommandParameterType type, int value, AssignmentCommandParameterFetch assignmentCommandParameterFetchMethod = null);
    }

    internal interface IAssignmentCommandParameterFlyweightFactoryResolver
    {
        IAssignmentCommandParameterFlyweightFactory ResolveAssignmentCommandParameterFlyweightFactory();
    }
}
