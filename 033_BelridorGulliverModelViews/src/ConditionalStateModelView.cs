/*
 * Wraps a ConditionalState domain object as a programmable item whose parent is a programming
 * model view for any of the listed programming model types. It exposes the state's variable state
 * through the shared model view cache. Its where-programmed display text is that variable state's
 * name.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class ConditionalStateModelView : ProgrammableItemModelViewBase, IParentModelViewType<ProgrammingModelView, ProgrammingModel>, IParentModelViewType<ProgrammingModelView, AdvancedToggleProgrammingModel>, IParentModelViewType<ProgrammingModelView, DualActionProgrammingModel>, IParentModelViewType<ProgrammingModelView, MasterRaiseLowerProgrammingModel>, IParentModelViewType<ProgrammingModelView, SimpleConditionalProgrammingModel>, IParentModelViewType<ProgrammingModelView, SimpleDualActionProgrammingModel>, IParentModelViewType<ProgrammingModelView, SingleActionProgrammingModel>, IParentModelViewType<ProgrammingModelView, SingleSceneRaiseLowerProgrammingModel>, IParentModelViewType<ProgrammingModelView, ToggleProgrammingModel>
    {
        internal ConditionalState ConditionalState
        {
            get
            {
                return (ConditionalState)this.DomainObject;
            }
        }

        public VariableStateModelView VariableState
        {
            get
            {
                // Returns the cached model view for the variable state, or null when the state has
                // none, so bindings get null rather than an exception.
                if (this.ConditionalState.VariableState != null)
                    return ModelViewCache.GetModelView<VariableStateModelView>((IDomainObject)this.ConditionalState.VariableState);
                else
                    return null;
            }
        }
        public ConditionalStateModelView()
        {
            base.InitializeMyself();
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }

        public override string WhereProgrammedDisplayString()
        {
            // Returns an empty string when ConditionalState.VariableState is null.
            return ConditionalState.VariableState != null ? ConditionalState.VariableState.Name : string.Empty;
        }
    }
}
