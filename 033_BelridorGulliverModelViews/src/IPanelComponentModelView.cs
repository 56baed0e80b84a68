/*
 * Describes a component inside a panel enclosure: its settable position, its component model and
 * its parent panel.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface exposes panel component related functionality.
    /// </summary>
    public interface IPanelComponentModelView : IDomainObjectModelView, INotifyPropertyChanged
    {
        uint Position { get; set; }

        ModelInfo ComponentModelInfo { get; }

        EnclosureModelView ParentPanel { get; }
    }
}
