/*
 * Moves the given devices out of their parent enclosure by handing off to the enclosure's
 * MoveAllDevicesFromEnclosureInternal, with a flag for removing the panel once it is empty.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MoveAllDevicesFromEnclosureCommand : CommandBase
    {
        #region class members

        /// <summary>
        /// Held as the IEnumerable that was passed in and handed on as is, so it is enumerated when
        /// the enclosure processes it.
        /// </summary>
        private IEnumerable<ProjectDomainObjectBase> objectsToBeMoved;
        private Enclosure parentEnclosure;
        /// <summary>
        /// Passed unchanged to the enclosure, which decides whether the emptied panel is deleted.
        /// </summary>
        private bool isEmptyPanelNeedToBeDelete;

        #endregion class members

        #region Constructor

        internal MoveAllDevicesFromEnclosureCommand(Enclosure parent, IEnumerable<ProjectDomainObjectBase> objectsToBeMoved, bool isEmptyPanelNeedToBeDelete)
            : base(parent)
        {
            this.objectsToBeMoved = objectsToBeMoved;
            this.parentEnclosure = parent;
            this.isEmptyPanelNeedToBeDelete = isEmptyPanelNeedToBeDelete;
        }

        #endregion Constructor

        #region CommandBase Implementation

        protected override void ExecuteDo()
        {
            // All of the work happens in the enclosure; this command only supplies the objects and
            // the flag.
            parentEnclosure.MoveAllDevicesFromEnclosureInternal(objectsToBeMoved, this.isEmptyPanelNeedToBeDelete);
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "MoveAllDevicesFromEnclosureCommand";
        }
        
        public override object[] CommandParameters
        {
            // Exposes the enclosure and the objects being moved.
            get { return new object[] { Target , objectsToBeMoved}; }
        }
        
        #endregion CommandBase Implementation
    }
}
