/*
 * Recomputes a line item's unit cost through its RefreshUnitCostInternal. The constructor only
 * accepts a LineItem, so the cast in ExecuteDo always holds. Undo throws NotImplementedException.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class RefreshUnitCostCommand : CommandBase
    {
        internal RefreshUnitCostCommand(LineItem targetObject)
            : base(targetObject)
        {
        }

        protected override void ExecuteDo()
        {
            ((LineItem)Target).RefreshUnitCostInternal();
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            return "RefreshUnitCostCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { Target };
            }
        }
    }
}
