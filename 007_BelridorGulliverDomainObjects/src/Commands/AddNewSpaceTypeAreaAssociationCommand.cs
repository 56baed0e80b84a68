/*
 * Links an area to a space type as an undoable step. The space type is the command's target.
 * ExecuteDo asks it to create the association with the stored area and keeps the returned object.
 * UndoDo then deletes exactly that association, so it must run only after a successful ExecuteDo.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command for adding an SpaceType Area Association
    /// </summary>
    internal class AddNewSpaceTypeAreaAssociationCommand : CommandBase
    {
        /// <summary>
        /// Holds the association made by the last ExecuteDo. It stays null until then, and UndoDo
        /// deletes this object.
        /// </summary>
        private SpaceTypeAreaAssociation child;

        /// <summary>
        /// The space type Area
        /// </summary>
        internal Area Area
        {
            get { return area; }
        }

        private Area area;

        /// <summary>
        /// GetName returns this value, which matches the class name.
        /// </summary>
        private const string ADDNEWSPACETYPEAREAASSOCIATIONCOMMAND = "AddNewSpaceTypeAreaAssociationCommand";

        #region Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSpaceTypeAreaAssociationCommand"/> class.
        /// </summary>
        /// <param name="parent">The space type</param>
        /// <param name="area">The area</param>
        public AddNewSpaceTypeAreaAssociationCommand(SpaceType parent, Area area) : base(parent)
        {
            this.area = area;
        }

        /// <summary>
        /// Performs the actions.
        /// </summary>
        protected override void ExecuteDo()
        {
            // The constructor only accepts a SpaceType as parent, so this cast on Target holds.
            child = ((SpaceType)Target).AddNewSpaceTypeAreaAssociationInternal(area);
        }

        /// <summary>
        /// Undoes the new space type area association
        /// </summary>
        protected override void UndoDo()
        {
            child.Delete();
        }

        /// <summary>
        /// Return the command name
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return ADDNEWSPACETYPEAREAASSOCIATIONCOMMAND;
        }
        #endregion
    }
}
