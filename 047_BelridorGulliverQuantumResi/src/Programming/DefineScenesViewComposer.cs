/*
 * Composes the scene definition screen with a popup for choosing scene icons. The icon view shares
 * the scene view model as its DataContext and is registered as a popup under the name
 * "ScenesIconsDisplayView". When a project closes, that popup is destroyed by the same name.
 */
using System;
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
  public class DefineScenesViewComposer : CompositeViewComposer
  {
    public DefineScenesViewComposer(
      DefineScenesViewModel defineScenesViewModel,
      ScenesIconsDisplayView scenesIconsDisplayView) : base((IViewModel) defineScenesViewModel)
    {
      ((FrameworkElement)scenesIconsDisplayView).DataContext = (object)defineScenesViewModel;
      // This name must match the literal passed to DestroyUserControlInPopup below.
      this.RegisterUserControlAsPopUp(nameof (ScenesIconsDisplayView), (UserControl) scenesIconsDisplayView);
    }

    protected override IView CreateView() => this.ServiceLocator.GetView(typeof (DefineScenesView));

    protected override void ConfigureEventSubscriptions()
    {
      base.ConfigureEventSubscriptions();
      // No filter is given, so close events from any UI context destroy the popup.
      this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>((object) this, new Action<UICommunicationEventArgs>(this.OnCloseProject), UICommunicationType.CloseProject, (Predicate<UICommunicationEventArgs>) null, false);
    }
    private void OnCloseProject(UICommunicationEventArgs args)
    {
      this.DestroyUserControlInPopup("ScenesIconsDisplayView");
    }
  }
}
