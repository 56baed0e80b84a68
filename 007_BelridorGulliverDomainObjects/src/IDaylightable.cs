/*
 * Contract for objects that take part in daylighting through a gain group, associated with each
 * implementer via IAssociationObject. The gain is nullable, so an object may carry none, and this
 * interface changes it only through SetGain. The design type has a setter, and the parent area and
 * associated link are read-only lookups.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects
{
    //Represents objects that can support daylighting e.g. Ra 1 zone, Fixture etc.
    public interface IDaylightable : IDomainObject, IAssociationObject<IDaylightable, GainGroup>, IAssignableObject
    {
        //Gain group associated with the object
        GainGroup GainGroupAssignedTo { get; }

        //Gain of the object
        uint? Gain { get; }
        
        Area ParentArea { get; }

        Link GetAssociatedLink();

        //Type of daylighting design this object uses
        DaylightingDesignType DaylightingDesignType { get; set; }

        //Sets the gain
        void SetGain(uint? gain);

        //Checks if the object supports daylighting, e.g. this check may be based on the device
        //models of zones contained in a fixture
        bool SupportsDaylighting();

    }
}
