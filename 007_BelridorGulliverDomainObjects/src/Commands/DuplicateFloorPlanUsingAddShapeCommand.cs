/*
 * Duplicates a floor-plan sheet together with its area shapes and records the new sheet and any
 * pre-validation error for the caller to inspect after execution.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class DuplicateFloorPlanUsingAddShapeCommand : CommandBase
    {
        internal DuplicateFloorPlanUsingAddShapeCommand(GraphicalSheet graphicalSheet) : base(graphicalSheet) { }

        /// <summary>
        /// Filled from the duplicate routine's returned result instead of being thrown; it stays
        /// null when the target is not a sheet.
        /// </summary>
        internal PreValidationException Error { get; private set; }

        internal GraphicalSheet ClonedGraphicalSheet { get; private set; }

        protected override void ExecuteDo()
        {
            // The clipboard cache is cleared first, even when the target turns out not to be a
            // sheet.
            ClipboardContext.Instance.Cache.Clear();
            GraphicalSheet targetSheet = Target as GraphicalSheet;

            if (targetSheet != null)
            {
                (GraphicalSheet ClonedGraphicalSheet, PreValidationException Error) = targetSheet.DuplicateFloorWithAssociatedAreaShapesInternal();

                this.ClonedGraphicalSheet = ClonedGraphicalSheet;
                this.Error = Error;
            }
        }

        protected override string GetName()
        {
            return "DuplicateFloorPlanUsingAddShapeCommand";
        }

        protected override void UndoDo()
        {
            // Undo throws an unhandled-case error that names this command and UndoDo.
            throw new BelridorException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.UNHANDLED_CASE , new object[] { "DuplicateFloorPlanUsingAddShapeCommand", "UndoDo" }));
        }
    }
}
