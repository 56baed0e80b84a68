/*
 * Wraps a HyperionInfo domain object. It exposes window types and facing directions as lazily
 * built model-view collections, the sensor grouping method as a pass-through property, and a
 * settings model view fetched from ModelViewCache. Each add method asks the domain to create the
 * object, then looks up the matching model view in the relevant collection.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// ModelView class to provide list of Window Types and Facing Directions
    /// </summary>
    public class HyperionInfoModelView : AssignableObjectModelViewBase, IParentModelViewType<DomainModelView, Domain>
    {
        #region Private variables
        /// <summary>
        /// These collections are created on first access from the domain's observable lists, with
        /// this as parent, and the same instances are reused afterwards.
        /// </summary>
        private FacingDirectionModelViewCollection facingDirectionModelViewCollection;
        private WindowTypeModelViewCollection windowTypeModelViewCollection;
        private HyperionSettingsModelView hyperionSettingsModelView;
        #endregion

        #region Internal Properties...



        /// <summary>
        /// Property to return the model object (HyperionInfo) associated with
        /// this model view (HyperionInfoModelView)
        /// </summary>
        internal HyperionInfo HyperionInfo
        {
            get
            {
                // The cast has no check, so the domain object must be a HyperionInfo.
                return ((HyperionInfo)this.DomainObject);
            }
        }
        #endregion

        #region Public Properties...

        /// <summary>
        /// Property to get the FacingDirection Collection model view (FacingDirectionModelViewCollection) 
        /// </summary>
        public FacingDirectionModelViewCollection FacingDirectionModelViewCollection
        {
            get
            {
                if (this.facingDirectionModelViewCollection == null)
                {
                    this.facingDirectionModelViewCollection = new FacingDirectionModelViewCollection(this.HyperionInfo.ObservableFacingDirections, this);
                }
                return this.facingDirectionModelViewCollection;
            }
        }

        public WindowTypeModelViewCollection WindowTypeModelViewCollection
        {
            get
            {
                if (this.windowTypeModelViewCollection == null)
                {
                    this.windowTypeModelViewCollection = new WindowTypeModelViewCollection(this.HyperionInfo.ObservableWindowTypes, this);
                }
                return this.windowTypeModelViewCollection;
            }
        }
        #endregion

        #region Public Methods

        public SensorGroupingMethod SensorGroupingMethod
        {
            get
            {
                return this.HyperionInfo.SensorGroupingMethod;
            }

            set
            {
                // The domain setter runs only when the value actually changes.
                if (this.HyperionInfo.SensorGroupingMethod != value)
                {
                    this.HyperionInfo.SensorGroupingMethod = value;
                }
            }
        }

        /// <summary>
        /// The ?? keeps the first non-null result from ModelViewCache; if the cache returns null,
        /// the lookup repeats on the next read.
        /// </summary>
        public HyperionSettingsModelView HyperionSettingsModelView =>
            this.hyperionSettingsModelView ?? (this.hyperionSettingsModelView = ModelViewCache.GetModelView<HyperionSettingsModelView>(this.HyperionInfo.HyperionSettings));

        #endregion

        #region Protected methods...

        /// <summary>
        /// Initializes the Hyperion Info model view
        /// </summary>
        /// <param name="domainObject"></param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }
        #endregion

        #region Methods...
        /// <summary>
        /// Adds a new window type
        /// </summary>
        public WindowTypeModelView AddNewWindowType()
        {
            // The receiver is evaluated before the argument, so the collection exists before the
            // domain adds the window type, and GetModelView is then asked for the new item.
            return this.WindowTypeModelViewCollection.GetModelView(this.HyperionInfo.AddNewWindowType());
        }
        public FacingDirectionModelView AddNewFacingDirection()
        {
            return this.FacingDirectionModelViewCollection.GetModelView(this.HyperionInfo.AddNewFacingDirection());
        }
        public FacingDirectionModelView AddNewFacingDirection(string name)
        {
            // Same order of evaluation as above, with the given name passed through to the domain.
            return this.FacingDirectionModelViewCollection.GetModelView(this.HyperionInfo.AddNewFacingDirection(name));
        }
        #endregion
    }
}
