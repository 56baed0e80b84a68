/*
 * Creates a named area group of a given group type under the project, and undoes that by deleting
 * the group. ExecuteDo stores the group the project returns, so UndoDo deletes exactly that one.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewAreaGroupCommand : CommandBase
    {
        private AreaGroup child;
        private AreaGroupType groupType;
        private String name;

        #region Properties
        /// <summary>
        /// Despite its name, this property returns the group type, not an area.
        /// </summary>
        internal AreaGroupType Area
        {
            get { return groupType; }
        }
        #endregion Properties

        /// <summary>
        /// Allocates and initializes a new instance of AddNewAreaGroupCommand
        /// </summary>
        public AddNewAreaGroupCommand(Project parent, String name, AreaGroupType groupType)
            :
            base(parent)
        {
            this.name = name;
            this.groupType = groupType;
        }

        protected override void ExecuteDo()
        {
            this.child = ((Project)Target).AddNewAreaGroupInternal(name, groupType);
        }

        protected override void UndoDo()
        {
            this.child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewAreaGroupCommand";
        }
    }
}
