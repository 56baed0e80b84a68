/*
 * Tracks whether the time clock properties region should be visible. It subscribes to object
 * selection and deselection events in the TimeClock UI context. Selecting a time clock event sets
 * the flag and deselecting one clears it. Other selected objects leave the flag as it is.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
  public class TimeClockDetailViewModel : ViewModelBase
  {
    #region Properties

    private Boolean isPropertiesRegionVisible;

    public Boolean IsPropertiesRegionVisible
    {
      get
      {
        return this.isPropertiesRegionVisible;
      }
      private set
      {
        // The change notification is raised only on a real change, so repeated selections of
        // events do not re-notify bindings.
        if (this.isPropertiesRegionVisible != value)
        {
          this.isPropertiesRegionVisible = value;
          this.RaisePropertyChangedEvent("IsPropertiesRegionVisible");
        }
      }
    }
    #endregion Properties

    #region Methods

    protected override void ConfigureEventSubscriptions()
    {
      // The filter lambdas drop events from every other UI context before the handlers run.
      SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.ShowDevicePresetRegion,
                                                          args => args.UIContext == QuantumResiUIContext.TimeClock, false);

      SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(this.HideDevicePresetRegion,
                                                    args => args.UIContext == QuantumResiUIContext.TimeClock, false);
    }

    private void ShowDevicePresetRegion(UIEventArgs args)
    {
      // Null data, or data that is not a TimeClockEventModelView, leaves the visibility unchanged.
      if (args.Data != null)
      {
        if (args.Data is TimeClockEventModelView)
        {
          IsPropertiesRegionVisible = true;
        }
      }
    }

    private void HideDevicePresetRegion(UIEventArgs args)
    {
      // Deselecting a non-event object leaves the region visible if an event had shown it.
      if (args.Data != null)
      {
        if (args.Data is TimeClockEventModelView)
        {
          IsPropertiesRegionVisible = false;
        }
      }
    }
    #endregion
  }
}
