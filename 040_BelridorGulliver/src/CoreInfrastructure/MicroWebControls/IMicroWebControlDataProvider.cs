/*
 * The engraving input provider that 018's RealisticControlStationListBox (its EngravingProvider) and
 * MFEPopup take and 047's engraving views resolve (047's PStoreEngravingInputDataProvider implements it).
 * Declared nowhere in the first commit; written from those callers: they dispose it and watch its
 * property changes; 047's EngravingHelper sets its address and request input and reads its response
 * (the members below).
 */
using System;
using System.ComponentModel;

namespace Belridor.Gulliver.CoreInfrastructure.MicroWebControls
{
    public interface IMicroWebControlDataProvider : INotifyPropertyChanged, IDisposable
    {
        string SourceURL { get; set; }

        Tuple<string, string> EngravingResponseData { get; }

        void SetRequestInputData(string pStoreModelNumber, Guid? engravingID, string productValue);
    }
}
