/*
 * Exposes the ports of a PoE switch for editing. The list is copied from the switch's port
 * collection on first read of PoEPortsCollection and kept from then on.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.ModelViews
{
    public class PoEConnectionAccessor : InputOutputAccessor
    {
        #region Variables
        /// <summary>
        /// Filled once; later changes to the switch's own port collection are not reflected here.
        /// </summary>
        private ObservableCollection<PoEPortModelView> poEPortModelViewCollection;
        /// <summary>
        /// Same object as Data, kept with its concrete type so the ports can be read without a
        /// cast.
        /// </summary>
        private PoESwitchModelView poESwitchModelView;
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PoEConnectionAccessor" /> class.
        /// </summary>
        /// <param name="poESwitch">The PoE switch.</param>
        /// <param name="inputOutputOptionType">Type of the input output option.</param>
        public PoEConnectionAccessor(PoESwitchModelView poESwitch, InputOutputOptionType inputOutputOptionType)
            : base(inputOutputOptionType)
        {
            // Data and the typed field both point at the same switch.
            Data = poESwitchModelView= poESwitch;
        }

        #endregion

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public override object Data { get; protected set; }

        /// <summary>
        /// Initialize InputOutputOption.
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
        }

        /// <summary>
        /// Gets the poe ports collection.
        /// </summary>
        /// <value>
        /// The poe ports collection.
        /// </value>
        public ObservableCollection<PoEPortModelView> PoEPortsCollection
        {
            get
            {
                // A null switch or a null port collection yields an empty list, which is kept and
                // returned on every later read.
                if (poEPortModelViewCollection == null)
                {
                    poEPortModelViewCollection = new ObservableCollection<PoEPortModelView>();
                    if (poESwitchModelView?.PoEPortModelViewCollection != null)
                    {
                        foreach (PoEPortModelView poePort in poESwitchModelView.PoEPortModelViewCollection)
                        {
                            poEPortModelViewCollection.Add(poePort);
                        }
                    }
                }
                return poEPortModelViewCollection;
            }
        }
    }
}
