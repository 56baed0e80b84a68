/*
 * Moves one point of a line shape by an offset as a command. ExecuteDo casts the target to
 * LineShape and calls MoveByDistance with the stored offsets and point. Undo is empty, so the move
 * is not reversed.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System.Drawing;
using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MoveLineShapeCommand : CommandBase
    {
        /// <summary>
        /// The offsets are kept exactly as given, negatives included, and passed unchanged at
        /// execution.
        /// </summary>
        public MoveLineShapeCommand(ProjectDomainObjectBase target,int distanceX, int distanceY,Point pointToMove)
            : base(target)
        {
            this.distanceX = distanceX;
            this.distanceY = distanceY;
            this.pointToBeMoved = pointToMove;
        }

        protected override void ExecuteDo()
        {
            (Target as LineShape).MoveByDistance(distanceX, distanceY, pointToBeMoved);
        }

        /// <summary>
        /// Get the command name
        /// </summary>
        protected override string GetName()
        {
            return "MoveLineShapeCommand";
        }

        protected override void UndoDo()
        {
        }

        int distanceX;
        int distanceY;
        Point pointToBeMoved;
    }
}
