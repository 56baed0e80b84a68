/*
 * Resolver that creates one flyweight factory when it is constructed and returns that same
 * instance on every call, so all callers of one resolver share it.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects
{
    class SingletonAssignmentCommandParameterFlyweightFactory : IAssignmentCommandParameterFlyweightFactoryResolver
    {
        private readonly IAssignmentCommandParameterFlyweightFactory assignmentCommandParameterFlyweightFactory = new AssignmentCommandParameterFlyweightFactory();
        public IAssignmentCommandParameterFlyweightFactory ResolveAssignmentCommandParameterFlyweightFactory()
        {
            return assignmentCommandParameterFlyweightFactory;
        }
    }
}
