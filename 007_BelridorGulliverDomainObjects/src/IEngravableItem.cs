using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents an object that can be engraved with engraving area specifications 
    /// in terms of available backgrounds and character widths
    /// </summary>
    public interface IEngravableItem
    {
        /// <summary>
        /// Represents if the object is engraved
        /// </summary>
        bool IsEngraved { get;    }

        /// <summary>
        /// Represents the width of the engraving area. If null is returned then there is no restriction
        /// on the character width
        /// </summary>
        double? EngravableWidth { get; }

        /// <summary>
        /// Providers engraving portions of engraving area
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<EngravingPosition> GetEngravingPositions();

        /// <summary>
        /// Observable collection of engraving object
        /// </summary>
        BelridorObservableReadOnlyCollection<EngravingPosition> ObservableEngravingPositions { get; }
    }
}
