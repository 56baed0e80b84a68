/*
 * Presents an RF controller. The channel number, frequency type and component number come straight
 * from the domain object, and every property change the domain object reports is raised again
 * under the same name.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.ComponentModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{   
    public class RFControllerModelView : DomainObjectModelViewBase, IParentModelViewType<RFControllerModelView, RFController>
    {
        #region properties

        internal RFController RFController
        {
            get
            {
                return (RFController)DomainObject;
            }
        }

        /// <summary>
        /// The setter writes to the domain object without raising a notification itself. Bindings
        /// see the change only if the domain object reports it.
        /// </summary>
        public byte RFChannelNumber
        {
            get
            {
                return RFController.RFChannelNumber;
            }
            set
            {
                RFController.RFChannelNumber = value;
            }
        }

        public RFFrequencyType RFFrequencyType
        {
            get
            {
                return RFController.RFFrequencyType;
            }
        }

        #endregion

        #region methods

        public ushort CalculateComponentNumber()
        {
            return RFController.CalculateComponentNumber();
        }

        #endregion

        /// <summary>
        /// Forwards the name unchanged, which matches the properties here because they share their
        /// names with the domain object's properties.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e.PropertyName);
        }
    }
}
