/*
 * Describes a load that can belong to a zone: its zonable object, zone, load type, fixture,
 * ballast link and controller. It has flags for customisation, DALI emergency test support and
 * DALI group assignment, and it gives the name of the associated load.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews.Interfaces;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides all the zonable functionalities.
    /// </summary>
    public interface IZonableModelView : IDomainObjectModelView, INotifyPropertyChanged, IContextAware
    {
        IZonable Zonable { get; }

        ZoneModelView AssociatedZone { get; }

        LoadType LoadType { get; }

        bool IsCustomized { get; }

        FixtureModelView AssignedFixtureModelView { get; }

        string FullPathWithoutAreaWithAngleSeparator { get; }

        LinkModelView AssociatedBallastLink { get; }

        IZonableControllerModelView ZonableControllerModelView { get; }

        bool SupportsDaliEmergencyTest { get; }

        bool IsLoadAssignedToAnyDAliGroup { get; }

        string GetAssociatedLoadName();
    }
}
