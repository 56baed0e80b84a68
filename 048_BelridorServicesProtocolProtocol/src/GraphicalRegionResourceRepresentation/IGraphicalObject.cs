/*
 * Contract for a placed graphical object: a center point, an optional item type and an optional
 * rotation angle. Each is paired with a companion member used for serialization.
 */
#nullable disable
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    public interface IGraphicalObject
    {
        GraphicalPoint CenterPoint { get; set; }

        /// <summary>
        /// Read-only here, so whether CenterPoint counts as present is decided by the
        /// implementation, not set by callers.
        /// </summary>
        bool CenterPointSpecified { get; }

        /// <summary>
        /// Needed due to a limitation on JSON.NET handling of structures, custom
        /// deserialization, and no-value ctors.
        /// Do not use or expose this property, use the regular one (without the
        /// "ForJsonSerialization") in the code.
        /// </summary>
        GraphicalPoint CenterPointForJsonSerialization { get; set; }

        GraphicalObjectItemType? ItemType { get; set; }

        /// <summary>
        /// String form of ItemType kept alongside the nullable enum so serialization has a text
        /// value to read and write.
        /// </summary>
        String ItemTypeForSerialization { get; set; }

        /// <summary>
        /// Read-only here; RotationAngleForJsonSerialization is the only rotation member with a
        /// setter.
        /// </summary>
        double? RotationAngle { get; }
        bool RotationAngleSpecified { get;  }

        /// <summary>
        /// Needed due to a limitation on JSON.NET handling of structures, custom
        /// deserialization, and no-value ctors.
        /// Do not use or expose this property, use the regular one (without the
        /// "ForJsonSerialization") in the code.
        /// </summary>
        double? RotationAngleForJsonSerialization { get; set; }
    }
}
