/*
 * Declares how a page component is composed from a model: a base component plus a read-only list
 * of sub-component locations.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Composers;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

internal interface IComponentCompositionLogic
{
    ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model);

    IDxfPageComponent GetBaseComponent(IDxfPageModel model);
}
