/*
 * Associates an area with a telnet port as an undoable step. The target must be a TelnetPort.
 * ExecuteDo calls the named overload when a child name is given and the unnamed one otherwise. It
 * keeps the returned association so that UndoDo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This class represents the command for adding a new Telnet Port Area Association.
    /// </summary>
    internal class AddNewTelnetPortAreaAssociationCommand : CommandBase
    {
        #region Member Variables

        /// <summary>
        /// Null until ExecuteDo runs. UndoDo deletes this association.
        /// </summary>
        private TelnetPortAreaAssociation child;

        /// <summary>
        /// The two-argument constructor sets this to an empty string, which selects the unnamed
        /// overload.
        /// </summary>
        private string childName;

        private Area associatedArea;

        #endregion

        #region Constructors <Destructor>

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTelnetPortAreaAssociationCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="childName">Name of the child.</param>
        /// <param name="associatedArea">The associated area.</param>
        public AddNewTelnetPortAreaAssociationCommand(DomainObjectBase parent, string childName, Area associatedArea) : base(parent)
        {
            this.childName = childName;
            this.associatedArea = associatedArea;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewTelnetPortAreaAssociationCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="associatedArea">The associated area.</param>
        public AddNewTelnetPortAreaAssociationCommand(DomainObjectBase parent, Area associatedArea) : this(parent, string.Empty, associatedArea)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the child.
        /// </summary>
        /// <value>The name of the child.</value>
        internal string ChildName
        {
            get { return childName; }
        }

        /// <summary>
        /// Gets the Associated area.
        /// </summary>
        /// <value>The associated area</value>
        internal Area AssociatedArea
        {
            get { return associatedArea; }
        }

        #endregion

        #region Methods

        protected override void ExecuteDo()
        {
            // Example: a name such as "Lobby" creates an association called "Lobby". Null or empty
            // leaves naming to the port.
            if (!string.IsNullOrEmpty(childName))
            {
                // The constructor accepts any DomainObjectBase, but this cast requires the target
                // to be a TelnetPort.
                child = ((TelnetPort)Target).AddNewTelnetPortAreaAssociationInternal(childName, associatedArea);
            }
            else
            {
                child = ((TelnetPort)Target).AddNewTelnetPortAreaAssociationInternal(associatedArea);
            }
        }
        
        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewTelnetPortAreaAssociationCommand";
        }

        #endregion
    }
}
