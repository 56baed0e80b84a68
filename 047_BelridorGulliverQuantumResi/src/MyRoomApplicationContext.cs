/*
 * The application context of the myRoom product line: the shared design-tool context, with the two myRoom composers
 * mapped over their base types after the base registrations (a later Unity mapping of the same type replaces the
 * earlier one): the classic content composer, which opens the project in its myRoom mode, and the loads details composer.
 */
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Main;
using Unity;

namespace Belridor.Gulliver.QuantumResi
{
    internal class MyRoomApplicationContext : DesignToolApplicationContext
    {
        public MyRoomApplicationContext(IUnityContainer container) : base(container) { }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
            Container.RegisterType<ClassicContentViewComposer, MyRoomClassicContentViewComposer>();
            Container.RegisterType<LoadsDetailsViewComposer, MyRoomLoadsDetailsViewComposer>();
        }
    }
}
