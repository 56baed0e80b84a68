/*
 * Assigns a zonable item to a target zone through the zone's internal assignment method. Undoing
 * throws instead of reverting.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AssignZoneCommand : CommandBase
    {
        internal IZonable Zonable { get; private set; }

        public AssignZoneCommand(Zone zone, IZonable zonable) : base(zone)
        {
            Zonable = zonable;
        }

        /// <summary>
        /// The casts throw InvalidCastException if the target isn't a Zone or the item isn't a
        /// ProjectDomainObjectBase.
        /// </summary>
        protected override void ExecuteDo()
        {
            ((Zone)Target).AssignItemInternal((ProjectDomainObjectBase)Zonable);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.InitForeignKeyFailed);
        }

        protected override string GetName()
        {
            return this.GetType().Name;
        }

        /// <summary>
        /// Exposes the zone and item, in that order.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                return new object[] { this.Target, this.Zonable };
            }
        }
    }
}
