/*
 * Exposes a reusable routine's color and exception schedule type as long values.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
#nullable enable
namespace Belridor.Gulliver.DataProviderObjects
{
    public class ReusableRoutineData : DataObjectBase
    {
        private ReusableRoutine? reusableRoutine;
        public ReusableRoutineData(IDomainObject domainObject) : base(domainObject)
        {
            this.reusableRoutine = domainObject as ReusableRoutine;
        }

        /// <summary>
        /// The uint cast keeps the color's bit pattern as an unsigned number, so a signed value of
        /// -1 becomes 4294967295 rather than staying negative.
        /// </summary>
        public long Color { get => (uint)reusableRoutine.Color; }

        public long ExceptionScheduleType { get => (int)reusableRoutine.ExceptionScheduleType; }

        /// <summary>
        /// Clears the routine reference only on explicit disposal and only while not yet disposed,
        /// then runs base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    reusableRoutine = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
