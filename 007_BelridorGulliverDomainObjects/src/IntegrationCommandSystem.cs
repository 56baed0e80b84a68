/*
 * Stores one area's integration command system entry: its type, quick test status and direction.
 * Each setter acts only on a real change. It then asks the area identified by ParentID to mark
 * itself dirty and raise a change for its integration command system parameters.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class IntegrationCommandSystem
    {
        private IntegrationCommandSystemType commandSystemType;
        private QuickTestStatus status;
        private Direction direction;
        /// <summary>
        /// Fetched by ParentID on the first change and kept, so later changes reuse the same area.
        /// </summary>
        private Area area;

        public IntegrationCommandSystemType CommandSystemType
        {
            get
            {
                return commandSystemType;
            }
            set
            {
                if (commandSystemType != value)
                {
                    commandSystemType = value;
                    MarkParentDirtyAndRaisePropertyChange();
                }
            }
        }
        public QuickTestStatus Status
        {

            get
            {
                return status;
            }
            set
            {
                if (status != value)
                {
                    status = value;
                    MarkParentDirtyAndRaisePropertyChange();
                }
            }
        }
        public Direction Direction
        {
            get
            {
                return direction;
            }
            set
            {
                if (direction != value)
                {
                    direction = value;
                    MarkParentDirtyAndRaisePropertyChange();
                }
            }
        }

        /// <summary>
        /// The area id used for that lookup; changing it after the area was fetched does not change
        /// which area is notified.
        /// </summary>
        public uint ParentID { get; set; }

        public IntegrationCommandSystem(uint parentId, IntegrationCommandSystemType integrationCommandSystemType, QuickTestStatus quickTestStatus, Direction commandDirection)
        {
            ParentID = parentId;
            // Fields are set directly so that building an entry, for example while parsing stored
            // text, does not mark the area dirty.
            this.commandSystemType = integrationCommandSystemType;
            this.status = quickTestStatus;
            this.direction = commandDirection;
        }

        private void MarkParentDirtyAndRaisePropertyChange()
        {
            area ??= Area.Fetch(ParentID);
            area.RaisePropertyChangeAndMarkDirty(MemberName.ObservableIntegrationCommandSystemParameters.ToString());
        }
    }
}
