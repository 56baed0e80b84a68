/*
 * Command that asks an Area target to add a spectrum zone under a group name and id and to assign
 * its switchlegs. The isLeaf flag is passed straight to the area method along with the other
 * values. The object the area method returns is kept and exposed as Child.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    #region Class Documentation

    /// <summary >
    /// Command class for adding a SpectrumGroup link in leaf area and assign all three switchlegs for it. 
    /// </summary>

    #endregion

    public class AddSpectrumZoneAndAssignSwitchlegCommand : CommandBase
    {
        #region Constants

        private const string CommandName = "AddSpectrumZoneAndAssignSwitchlegCommand";

        #endregion Constants

        #region Attributes

        private readonly uint groupId;

        private readonly string groupName;

        private readonly bool isLeaf;
       
        /// <summary>
        /// Holds the object returned by the latest execution and stays null until ExecuteDo runs.
        /// </summary>
        protected DomainObjectBase child;

        internal DomainObjectBase Child
        {
            get
            {
                return this.child;
            }
        }
        internal string GroupName
        {
            get
            {
                return groupName;
            }
        }
        #endregion Attributes

        #region Constructor Methods and related methods

        public AddSpectrumZoneAndAssignSwitchlegCommand(Area area, string groupName, uint groupId, bool isLeaf)
          : base(area)
        {
            this.groupName = groupName;
            this.groupId = groupId;
            this.isLeaf = isLeaf;
        }

        #endregion Constructor Methods and related methods

        #region Abstract methods implementation

        protected override void ExecuteDo()
        {
            Area area = (Area)Target;
            // Each execution replaces child, so after a redo Child refers to the newest object.
            this.child = area.AddSpectrumZoneAndAssignSwitchleg(groupName, groupId, isLeaf);
        }

        protected override string GetName()
        {
            return CommandName;
        }

        protected override void UndoDo()
        {
        }
        #endregion Abstract methods implementation

    }
}
