/*
 * Deletes a graphical object together with the domain object it stands for, passing the work to
 * the object's internal delete routine; undo is refused with a localized not-supported error.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{     
    //When ever a Graphical DomainObject is about to be deleted this command takes care of it.
    //Provision is available in this command to DEL Graphicalobject and its associated Domain object.

    public class DeleteGraphicalObjectAndAssociatedDomainObject : CommandBase
    {
        /// <summary>
        /// Holds the same object that is passed to the base as Target, kept with its graphical type
        /// so ExecuteDo needs no cast.
        /// </summary>
        GraphicalDomainObjectBase graphicaObjectToDelete;

        public DeleteGraphicalObjectAndAssociatedDomainObject(GraphicalDomainObjectBase graphicaObjectToDelete)
            : base(graphicaObjectToDelete)
        {
            this.graphicaObjectToDelete = graphicaObjectToDelete;
        }

        protected override void ExecuteDo()
        {
            graphicaObjectToDelete.DeleteGraphicalObjectAndAssociatedDomainObjectInternal();
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.UNDO_NOT_SUPPORTED);
        }

        protected override string GetName()
        {
            return "DeleteGraphicalObjectAndAssociatedDomainObject";
        }

        public override object[] CommandParameters
        {
            // Target and graphicaObjectToDelete are the same instance, so this array lists that
            // object twice.
            get { return new object[] { Target, graphicaObjectToDelete }; }
        }
    }
}
