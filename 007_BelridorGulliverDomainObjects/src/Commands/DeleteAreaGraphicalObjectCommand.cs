/*
 * Deletes a graphical area object. The constructor makes the GraphicalArea both the command target
 * and the object to delete, and it keeps the child graphical objects and a flag. ExecuteDo passes
 * all of these to the area's DeleteAreaGraphicalObjectInternal. Undo always throws.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that delete a graphical object.<br/>
    /// </summary>
    public class DeleteAreaGraphicalObjectCommand : CommandBase
    {
        /// <summary>
        /// The same object as Target, kept with its concrete GraphicalArea type so that no cast is
        /// needed.
        /// </summary>
        GraphicalArea graphicalObjectToDelete;
        /// <summary>
        /// The child graphical objects passed to the delete call, stored as given without copying.
        /// </summary>
        public IEnumerable<GraphicalDomainObjectBase> ChildObjects { get; private set; }
        /// <summary>
        /// Forwarded unchanged to DeleteAreaGraphicalObjectInternal, which decides what the flag
        /// affects.
        /// </summary>
        public bool DeleteDomainObjectAsWell { get; private set; }
        #region overrides

        /// <summary><filedoc><summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary></filedoc>
        protected override void ExecuteDo()
        {
            // All the deletion work is done by the area's own internal method; this command adds
            // no steps before or after it.
            graphicalObjectToDelete.DeleteAreaGraphicalObjectInternal(ChildObjects, DeleteDomainObjectAsWell);
        }

        /// <summary><filedoc><summary>
        /// Base class override for undoing the do.
        ///
        /// </summary></filedoc>
        protected override void UndoDo()
        {
            // Undo always throws, so the deletion cannot be reversed through this command.
            throw new BelridorException(I18NStringKey.ERR_EXCEPTION_UNDO);
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "DeleteGraphicalObjectCommand";
        }

        public override object[] CommandParameters
        {
            // Target and graphicalObjectToDelete are the same object, so it appears twice.
            // ChildObjects and the flag are not reported.
            get { return new object[] { Target, graphicalObjectToDelete }; }
        }

        #endregion
        #region constructor
        /// <summary>
        /// Command that delete a Floor Graphical Object.<br/>
        /// </summary>
        /// <param name="graphicalObjectToDelete">The graphical area to be deleted.</param>
        public DeleteAreaGraphicalObjectCommand(GraphicalArea graphicalObjectToDelete, IEnumerable<GraphicalDomainObjectBase> childObjects, bool deleteDomainObjectAsWell)
            : base(graphicalObjectToDelete)
        {
            // Passed to the base as the target and also kept in the typed field.
            this.graphicalObjectToDelete = graphicalObjectToDelete;
            ChildObjects = childObjects;
            DeleteDomainObjectAsWell = deleteDomainObjectAsWell;
        }

        #endregion
    }

}
