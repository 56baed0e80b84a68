/*
 * Command that swaps the model info of a panel enclosure. ExecuteDo hands the stored model to the
 * enclosure's ChangeQP2PanelModelInfoInternal; undo throws because it is not supported.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command to replace the model info of a domain object with the new model info provided.
    /// </summary>
    internal class ChangeModelInfoCommand : CommandBase
    {
        internal ModelInfo NewModelInfo
        {
            get
            {
                return this.newModelInfo;
            }
        }
        internal Enclosure Enclosure
        {
            get
            {
                // The constructor only accepts an Enclosure as target, so this cast returns that
                // enclosure.
                return this.Target as Enclosure;
            }
        }

        #region CommandBase overrides

        public ChangeModelInfoCommand(Enclosure enclosure, ModelInfo deviceModelInfo)
            : base(enclosure)
        {
            // The model is stored as given, without checks, and applied only when the command
            // executes.
            this.newModelInfo = deviceModelInfo;
        }

        protected override void ExecuteDo()
        {
            this.Enclosure.ChangeQP2PanelModelInfoInternal(this.NewModelInfo);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.UndoOperationNotSupported);
        }

        protected override string GetName()
        {
            return "ChangeModelInfoCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Order is the target enclosure, then the new model.
                return new object[] { Target, newModelInfo };
            }
        }

        #endregion

        #region Private members

        private ModelInfo newModelInfo;

        #endregion Private members
    }
}
