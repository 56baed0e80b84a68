/*
 * Describes a model view that daylighting can act on. It exposes the gain group, parent and area,
 * control and object types, high and low end limits and design type. It can report whether it
 * supports daylighting or is assigned on a controller, and it can drive its load to a given state.
 */
using Belridor.Gulliver.DomainObjects;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides all the daylightable model view functionality.
    /// </summary>
    public interface IDaylightableModelView : IDomainObjectModelView, INotifyPropertyChanged
    {
        IDaylightable Daylightable { get; }

        GainGroupModelView GainGroupAssignedTo { get; }

        DomainObjectModelViewBase ParentModelView { get; }

        AreaModelView ParentAreaModelView { get; }

        Infrastructure.DomainObjectFramework.ControlType ControlType { get; }

        Infrastructure.DomainObjectFramework.ObjectType ObjectType { get; }

        ushort HighEnd { get; }

        ushort LowEnd { get; }

        DaylightingDesignType DaylightingDesignType { get; set; }

        /// <summary>
        /// Returns the daylightable objects that support the daylighting.
        /// </summary>
        bool SupportsDaylighting();

        /// <summary>
        /// Every level and colour argument is nullable, so a caller can set only some of level,
        /// chromaticity, vibrancy, warm dim curve and colour temperature, while fade time and delay
        /// are always given.
        /// </summary>
        void GoToLoadState(ushort? level, ushort fadeTime, ushort delay, double? chromaticityX, double? chromaticityY, byte? vibrancy, int? warmDimCurveId, ushort? cct);

        bool IsAssignedOnController();
    }
}
