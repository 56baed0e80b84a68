/*
 * Builds the guest-room settings panel by asking the service locator for its view under this
 * composer's view name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

public class MyRoomPropertiesViewComposer(MyRoomPropertiesViewModel myRoomPropertiesViewModel) : ViewComposer(myRoomPropertiesViewModel)
{
    protected override IView CreateView()
    {
        return ServiceLocator.GetView(typeof(MyRoomPropertiesView), ViewName);
    }
}
