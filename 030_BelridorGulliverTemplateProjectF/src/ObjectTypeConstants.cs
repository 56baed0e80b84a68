/*
 * The object types that TemplatedSystemUIService reads the exported template data by: processors,
 * areas and the project itself.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    public static class MemberObjectConstants
    {
        public const ObjectType PROCESSORTYPE = ObjectType.Processor;
    }

    public static class AreaConstants
    {
        public const ObjectType OBJECTTYPE = ObjectType.Area;
    }

    public static class ProjectConstants
    {
        public static class ProjectObjectType
        {
            public const ObjectType ObjectTypeId = ObjectType.Project;
        }
    }
}
