/*
 * Presents a keypad device whose link assignment is defined by the processor it is tied to: it
 * counts as assigned to a link exactly when a processor is set. When the domain object's
 * ProcessorAssignedTo changes, the view raises IsAssignedToLink so that bindings re-evaluate it.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class PhantomKeypadDeviceModelView : ControlStationDeviceModelView
    {
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);

            if (e.PropertyName == "ProcessorAssignedTo")
            {
                OnPropertyChanged("IsAssignedToLink");
            }
        }

        internal PhantomKeypad PhantomKeypadDevice
        {
            get { return (PhantomKeypad)DomainObject; }
        }

        public ProcessorModelView ProcessorAssignedTo
        {
            get 
            { 
                // Null when no processor is set; otherwise the processor's view is fetched from
                // ModelViewCache on each read.
                return PhantomKeypadDevice.ProcessorAssignedTo != null ? 
                            ModelViewCache.GetModelView<ProcessorModelView>(PhantomKeypadDevice.ProcessorAssignedTo)
                            : default(ProcessorModelView); 
            }
        }

        /// <summary>
        /// Derived from ProcessorAssignedTo, which is why a change to that domain property raises
        /// this one.
        /// </summary>
        public override bool IsAssignedToLink
        {
            get { return ProcessorAssignedTo != null; }
        }
    }
}
