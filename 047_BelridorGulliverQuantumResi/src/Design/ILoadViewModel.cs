/*
 * View-model contract for one load that raises property-change notifications. It exposes the
 * load's id, zonable item, assigned fixture, model view and capability flags. Edits arrive through
 * HandlePropertyChange as a property path and a new value, flagged when the load came from an
 * empty row.
 */
using System.ComponentModel;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public interface ILoadViewModel : IViewModel, INotifyPropertyChanged
    {
        uint Id { get; }
        IZonableModelView ZonableModelView { get; }
        FixtureModelView AssignedFixtureModelView { get; }
        DomainObjectModelViewBase LoadModelView { get; }
        bool IsLoadTypeSupportedOnEditFixture { get; }
        bool IsPowerOnLevelSupported { get; }

        void HandlePropertyChange(string propertyPath, object newValue, bool isLoadCreatedThroughEmptyRow);
        void AddFixtureType(string parameter);        
    }
}
