/*
 * Written here from the callers: the graphical control station, sensor and shade switch leg and
 * the ungang command move one device's count between floors with Move(old, new), a form the first
 * commit's ContextualCount lacks. It moves a count of one, as the other callers pass for a device.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public partial class ContextualCount
    {
        /// <summary>
        /// Moves a count of one from the old context to the new one.
        /// </summary>
        public void Move(uint? oldContextObjectId, uint? newContextObjectId)
        {
            this.Move(oldContextObjectId, newContextObjectId, 1);
        }
    }
}
