/*
 * Holds the object type, id and name shared by every as-built DTO here. Subclasses pass these to
 * the three-argument constructor, and the empty constructor leaves them at their defaults.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace AsBuilt.DTO
{
    public class AsBuiltDomainObjectsBaseDTO
    {
        public AsBuiltDomainObjectsBaseDTO() { }
        public AsBuiltDomainObjectsBaseDTO(ObjectType objectType, uint id, string name)
        {
            ObjectType = objectType;
            Id = id;
            Name = name;
        }

        public ObjectType ObjectType { get; set; }
        public uint Id { get; set; }
        public string Name { get; set; }
    }
}
