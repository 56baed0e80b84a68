/*
 * Turns a preset into a shared scene. It is renamed, retyped as SharedScene and moved under a new
 * parent, which is either the first processor system in the project or the preset's ancestor area,
 * depending on the product's hierarchy.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MakeSharedPresetCommand : CommandBase
    {
        private string sharedScenename;
        internal string SharedSceneName
        {
            get { return sharedScenename; }
        }

        /// <summary>
        /// Without a name argument, the shared name is the preset's name at construction time, so a
        /// rename made before execution is not picked up.
        /// </summary>
        public MakeSharedPresetCommand(Preset preset) : base(preset) {

            sharedScenename = preset.Name;
        }

        public MakeSharedPresetCommand(Preset preset, string name) : base(preset)
        {
            sharedScenename = name;
        }

        protected override void ExecuteDo()
        {
            Preset targetPreset = (Preset)Target;

            // Do nothing if already shared

            if (!targetPreset.IsShared)
            {
                // The processor system is taken from all domains in order, and First throws if no
                // domain has one.
                if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                {
                    //This will be done while switching from NonShared to Shared
                    ProcessorSystem procSys = Project.Fetch().GetDomains().SelectMany(d => d.GetChildProcessorSystems()).First();
                    targetPreset.Name = sharedScenename;
                    targetPreset.PresetType = PresetType.SharedScene;
                    procSys.MoveChildInternal(targetPreset);
                   
                }
                else
                {
                    // Without an ancestor area the preset stays exactly as it was, neither renamed
                    // nor retyped.
                    Area sharedSceneAncestor = targetPreset.GetAncestorArea();

                    if (sharedSceneAncestor != null)
                    {
                        targetPreset.Name = sharedScenename;
                        targetPreset.PresetType = PresetType.SharedScene;
                        sharedSceneAncestor.MoveChildInternal(targetPreset);
                    }
                }
            }
        }

        public override object[] CommandParameters
        {
            // The shared scene name is not included.
            get { return new object[] { Target }; }
        }

        protected override string GetName()
        {
            return "MakeSharedPresetCommand";
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }
    }
}
