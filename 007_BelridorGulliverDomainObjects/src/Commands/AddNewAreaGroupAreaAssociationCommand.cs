/*
 * Adds an area to an area group by creating an association object under the group, and undoes that
 * by deleting the association. The group is the target and the area is fixed at construction.
 * ExecuteDo keeps the created association so UndoDo removes that same object.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewAreaGroupAreaAssociationCommand : CommandBase
    {
        /// <summary>
        /// Association from ExecuteDo; it is null until ExecuteDo has run.
        /// </summary>
        private AreaGroupAreaAssociation child;
        private Area area;


        #region Properties
        internal Area Area
        {
            get { return area; }
        }
        #endregion Properties

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaGroupAreaAssociationCommand
        /// </summary>
        public AddNewAreaGroupAreaAssociationCommand(AreaGroup parent, Area area)
            :
            base(parent)
        {
            this.area = area;
        }

        protected override void ExecuteDo()
        {
            AreaGroup root = (AreaGroup)Target;
            this.child = root.AddNewAreaGroupAreaAssociationInternal(area);
        }

        protected override void UndoDo()
        {
            this.child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewAreaGroupAreaAssociationCommand";
        }
    }
}
