/*
 * Model view for a GPDGroup. When initialised it resolves its four programming model views (entry,
 * initial vacant, delayed vacant and default) from the model view cache, and it exposes the first
 * preset container of each as one list. The timeout properties pass straight through to the domain
 * object and raise no change notification here. The group is kept out of its parent's list. In the
 * where-programmed tree it hands the same node to its children instead of adding a node of its
 * own.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.ModelViews
{
	public class GPDGroupModelView : DomainObjectModelViewBase, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>
	{
        #region Private fields

        /// <summary>
        /// These four are set once in InitializeMyself, and the getters below return null before
        /// that.
        /// </summary>
        private ProgrammingModelView entryProgrammingModelView;
        private ProgrammingModelView initialVacantProgrammingModelView;
        private ProgrammingModelView delayedVacantProgrammingModelView;
        private ProgrammingModelView defaultProgrammingModelView;
	    private List<PresetContainerModelView> presetContainerCollection;

        #endregion

        #region Public properties
        
        public ProgrammingModelView EntryProgrammingModelView { get { return entryProgrammingModelView; } }

	    public ProgrammingModelView InitialVacantProgrammingModelView { get { return initialVacantProgrammingModelView; } }

	    public ProgrammingModelView DelayedVacantProgrammingModelView { get { return delayedVacantProgrammingModelView; } }

	    public ProgrammingModelView DefaultProgrammingModelView { get { return defaultProgrammingModelView; } }

        public ushort InitialTimeout
        {
            get
            {
                return GPDGroup.InitialTimeout;
            }

            set
            {
                GPDGroup.InitialTimeout = value;
            }
        }

        public ushort DelayedVacantTimeout
        {
            get
            {
                return GPDGroup.DelayedVacantTimeout;
            }

            set
            {
                GPDGroup.DelayedVacantTimeout = value;
            }
        }

        internal GPDGroup GPDGroup
        {
            get
            {
                return (GPDGroup)this.DomainObject;
            }
        }

        #endregion
        
	    /// <summary>
	    /// Must run before PresetContainerCollection is read, because that list indexes into these
	    /// four model views.
	    /// </summary>
	    protected override void InitializeMyself(Belridor.Gulliver.DomainObjects.DomainObjectBase domainObject)
	    {
            base.InitializeMyself(domainObject);

            entryProgrammingModelView = ModelViewCache.GetModelView<ProgrammingModelView>(GPDGroup.EntryProgrammingModel);
            initialVacantProgrammingModelView = ModelViewCache.GetModelView<ProgrammingModelView>(GPDGroup.InitialVacantProgrammingModel);
            delayedVacantProgrammingModelView = ModelViewCache.GetModelView<ProgrammingModelView>(GPDGroup.DelayedVacantProgrammingModel);
            defaultProgrammingModelView = ModelViewCache.GetModelView<ProgrammingModelView>(GPDGroup.DefaultProgrammingModel);
        }

        /// <summary>
        /// Built on the first read and cached, with one entry per programming model view in the
        /// order entry, initial vacant, delayed vacant, default. Each of them must have at least
        /// one preset container, or the indexer throws. Later changes to the programming model
        /// views are not reflected in the list.
        /// </summary>
        public IList<PresetContainerModelView> PresetContainerCollection 
        {
            get 
            {
                if (presetContainerCollection == null)
                {
                    presetContainerCollection = new List<PresetContainerModelView>();
                    presetContainerCollection.Add(this.EntryProgrammingModelView.PresetContainerModelViewCollection[0]);
                    presetContainerCollection.Add(this.InitialVacantProgrammingModelView.PresetContainerModelViewCollection[0]);
                    presetContainerCollection.Add(this.DelayedVacantProgrammingModelView.PresetContainerModelViewCollection[0]);
                    presetContainerCollection.Add(this.DefaultProgrammingModelView.PresetContainerModelViewCollection[0]);
                }

                return presetContainerCollection;
            }
        }

        /// <summary>
        /// Visits the children in ascending Id order, so the output does not depend on collection
        /// order. Each child attaches to the same treeNode.
        /// </summary>
        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            this.ChildItemsForWhereProgrammed.OrderBy(childItem => childItem.Id).ToList().ForEach(
                delegate(DomainObjectModelViewBase childItem)
                {
                    childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
                });
        }

        /// <summary>
        /// Returning false keeps this model view out of its parent's list.
        /// </summary>
        protected override bool CanAddToParentList()
        {
            return false;
        }
	}
}
