/*
 * Copies a scene within a SceneController. ExecuteDo asks the target to copy sceneToCopyFrom and
 * keeps the copy it returns, and UndoDo deletes that copy. Undo therefore depends on a prior
 * execute having run.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that copy Scene.<br/>
    /// </summary>
    internal class CopySceneCommand : CommandBase
    {
        #region datamembers

        /// <summary>
        /// The scene created by ExecuteDo. It stays null until then, so UndoDo must only follow a
        /// successful ExecuteDo.
        /// </summary>
        private Scene child;
        /// <summary>
        /// The source scene, which is only read; the copy is a separate object.
        /// </summary>
        private Scene sceneToCopyFrom;

        #endregion

        #region internal properties
        /// <summary>
        /// Read-only property.<br />
        /// 
        /// </summary>
        internal Scene SceneToCopyFrom
        {
            get { return sceneToCopyFrom; }
        }

        #endregion
        #region constructor

        /// <summary>
        /// Constructor for CopyScene command.<br />
        /// 
        /// </summary>
        /// <param name="parent">Target of the command.</param>
        internal CopySceneCommand(ProjectDomainObjectBase parent, Scene sceneToCopyFrom)
            : base(parent)
        {
            // The source is stored without checks. Whether it may belong to another controller is
            // left to CopySceneInternal.
            this.sceneToCopyFrom = sceneToCopyFrom;
        }

        #endregion
        #region overrides

        /// <summary><filedoc><summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary></filedoc>
        protected override void ExecuteDo()
        {
            // The target must be a SceneController, or the cast throws InvalidCastException. The
            // returned object is cast to Scene so that UndoDo can delete it.
            child = (Scene)((SceneController)Target).CopySceneInternal(sceneToCopyFrom);
        }

        /// <summary><filedoc><summary>
        /// Base class override for undoing the do.
        ///
        /// </summary></filedoc>
        protected override void UndoDo()
        {
            //Delete the Child
            child.Delete();
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "CopySceneCommand";
        }

        public override object[] CommandParameters
        {
            // Reports the controller and the source scene but not the created copy, which only
            // exists after execution.
            get { return new object[] { Target, sceneToCopyFrom }; }
        }

        #endregion
    }
}
