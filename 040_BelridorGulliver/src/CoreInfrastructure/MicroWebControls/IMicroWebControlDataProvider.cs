/*
 * The engraving input provider that 018's RealisticControlStationListBox (its EngravingProvider) and
 * MFEPopup take and 047's engraving views resolve (047's PStoreEngravingInputDataProvider implements it).
 * Declared nowhere in the first commit; written from those callers: they dispose it and watch its
 * property changes.
 */
using System;
using System.ComponentModel;

namespace Belridor.Gulliver.CoreInfrastructure.MicroWebControls
{
    public interface IMicroWebControlDataProvider : INotifyPropertyChanged, IDisposable
    {
    }
}
