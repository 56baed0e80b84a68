/*
 * Remembers the last area shape announced by a GraphicalAreaCopied communication event. When its
 * command runs with a HandlerType, that handler becomes current and starts editing the remembered
 * shape. The event must have delivered an AreaShape before the command runs; until then areaShape
 * is null and StartEditing receives null.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.FloorPlan.Popups
{
    public class PasteOptionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced on every copy event that carries an AreaShape; events carrying other data leave
        /// the previous shape in place.
        /// </summary>
        private AreaShape areaShape;

        public void Initialize(string header, IEnumerable<string> warnings)
        {
            this.Initialize();
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            RedrawAreaShapeCommad = new DelegateCommand<object>(RedrawAreaShape);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnGraphicalAreaCopied,
                UICommunicationType.GraphicalAreaCopied,
                null,
                false);
        }
        public ICommand RedrawAreaShapeCommad { get; private set; }
        #region Command

        /// <summary>
        /// Redraw Area Shape
        /// </summary>
        private void RedrawAreaShape(object parameter)
        {
            // Any parameter other than a boxed HandlerType is ignored.
            if (parameter is HandlerType)
            {
                HandlerType handlerType = (HandlerType)parameter;
                // The shared handler type is set before a handler of that type is generated, and
                // only then does editing of the stored shape begin.
                FloorPlanViewCommonData.Instance.SelectedHandlerType = handlerType;
                FloorPlanViewCommonData.Instance.GenerateHandler(handlerType).StartEditing(this.areaShape);
            }
        }

        /// <summary>
        /// Invoked when a graphical area is copied.
        /// </summary>
        /// <param name="parameter">The UIEventArg.</param>
        private void OnGraphicalAreaCopied(object parameter)
        {
            // Data that is not UIEventArgs, or that does not carry an AreaShape, is ignored.
            if (parameter is UIEventArgs)
            {
                UIEventArgs args = (UIEventArgs)parameter;
                if (args.Data is AreaShape)
                {
                    this.areaShape = (AreaShape)args.Data;
                }
            }
        }


        #endregion Command
    }
}
