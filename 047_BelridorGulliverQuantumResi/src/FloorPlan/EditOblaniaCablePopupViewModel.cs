/*
 * Backs a popup that edits a single fixture cable. SelectedOblaniaCableInfo is the hub: the colour
 * and length setters look up a replacement OblaniaCableInfo of the same cable type and assign it
 * back through that property. Its setter stores the info on the cable data and refreshes the model
 * number. Initialize must run before bindings read anything, because every derived property
 * dereferences SelectedOblaniaCableData. Only a length change triggers revalidation of the drawing.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.FloorPlan;
using System;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class EditOblaniaCablePopupViewModel : ViewModelBase
    {
        public OblaniaCableData SelectedOblaniaCableData{get; private set;}

        public OblaniaCableInfo SelectedOblaniaCableInfo
        {
            get { return SelectedOblaniaCableData.OblaniaCableInfo;}
            set
            {
                // The info is written onto the cable data object by property name, so the popup
                // edits the fixture's own data in place.
                SelectedOblaniaCableData.SetProperty("OblaniaCableInfo", value);
                OnPropertyChanged("SelectedOblaniaCableInfo");
                OnPropertyChanged("SelectedCableModelNumber");
            }
        }

        public string SelectedCableModelNumber
        {
            get
            {
                // The length is unsigned, so this branch means a length of zero, which shows the
                // ShapeName_NonBelridor string instead of a model number.
                if (SelectedCableLength <= 0)
                {
                    return languageManager.GetString(I18NStringKey.ShapeName_NonBelridor);
                }
                else
                {
                    return SelectedOblaniaCableInfo.ModelInfo.GetBelridorModelNumberWithColor(SelectedCableColor.Abbreviation);
                }
            }
        }
        
        public ColorInfo SelectedCableColor
        {
            // A zero-length cable is looked up with a null colour, so this falls back to the first
            // catalogue colour for the type; First throws if the type has no coloured entries.
            get { return SelectedOblaniaCableInfo.CableColor ?? AvailableCableColors.First(); }
            set
            {
                if (SelectedCableColor != value)
                {
                    SelectedOblaniaCableInfo = OblaniaCableInfo.GetOblaniaCableInfo(SelectedOblaniaCableInfo.CableType, (double)SelectedCableLength, value);
                    OnPropertyChanged("SelectedCableColor");
                }
            }
        }
        
        public IEnumerable<ColorInfo> AvailableCableColors
        {
            get
            {
                // Offers only non-null colours of the current cable type, one entry per colour.
                return ModelInfoController.GetController().OblaniaCableInfos.Where(cableInfo => cableInfo.CableType == SelectedOblaniaCableInfo.CableType && cableInfo.CableColor != null).Select(cableInfo => cableInfo.CableColor).Distinct();
            }
        }
        
        public uint SelectedCableLength
        {
            get { return SelectedOblaniaCableInfo.CableLength; }
            set
            {
                if (SelectedCableLength != value)
                {
                    // A zero length is looked up with no colour; for example, choosing 0 yields an
                    // info whose CableColor is null, and the getter above then reports the first
                    // available colour.
                    SelectedOblaniaCableInfo = OblaniaCableInfo.GetOblaniaCableInfo(SelectedOblaniaCableInfo.CableType, value, value > 0 ? SelectedCableColor : null);
                    OnPropertyChanged("SelectedCableLength");
                    // Revalidates the fixture's graphical data against the new length; the colour
                    // setter does not do this.
                    CommonActionHandler.ValidateGraphicalData(GraphicalDataFactory.GetGraphicalData(SelectedOblaniaCableData.AssociatedGraphicalDomainObject.AssociatedDomainObject), false, SelectedOblaniaCableData.AssociatedGraphicalDomainObject);
                }
            }
        }
        
        public IEnumerable<uint> AvailableCableLengths
        {
            get 
            {
                // Returns each catalogue length for this cable type once, in ascending order,
                // including 0 if the catalogue lists it.
                return ModelInfoController.GetController().OblaniaCableInfos
                    .Where(cableInfo => cableInfo.CableType == SelectedOblaniaCableInfo.CableType)
                    .Select(cableInfo => cableInfo.CableLength)
                    .Distinct()
                    .OrderBy(length => length);
            }
        }

        public ICommand DoneCommand { get; private set; }

        public void Initialize(OblaniaCableData oblaniaCableData)
        {
            // The data is assigned before the notifications so that bound getters read the new
            // cable rather than null.
            SelectedOblaniaCableData = oblaniaCableData;
            OnPropertyChanged("SelectedOblaniaCableData");
            OnPropertyChanged("SelectedOblaniaCableInfo");
            OnPropertyChanged("SelectedCableModelNumber");
            OnPropertyChanged("SelectedCableColor");
            OnPropertyChanged("SelectedCableLength");
            base.Initialize();
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            DoneCommand = new DelegateCommand<Object>(Close);
        }

        private void Close(Object parameter)
        {
            // Clears every callout popup on the selected floor's canvas, not only this one; the
            // command parameter is ignored.
            FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor).RemoveAllCallOutPopup();
        }
    }
}
