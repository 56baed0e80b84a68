/*
 * Declared nowhere in the first commit; written from its callers: ProjectOpenedHandler.HandleNLOShow (a project
 * opened without a natural light optimizer show gets one) and the NLO right panel (add a show from the chosen
 * template, warn when the show is used by shade groups, then remove its programming and the show). Each member
 * hands on to what 033 already holds: DomainModelView.AddNewNLOShowModelView and the show model view's IsInUse,
 * DeleteNLOProgramming and Delete.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public static class NaturalLightOptimizerShowManager
    {
        public static NaturalLightOptimizerShowModelView CreateNLOTemplate(uint? naturalLightOptimizerTemplateId = null)
        {
            return ProjectModelView.GetInstance.DomainModelView.AddNewNLOShowModelView(naturalLightOptimizerTemplateId);
        }

        public static bool IsNLOShowInUse(NaturalLightOptimizerShowModelView naturalLightOptimizerShow)
        {
            return naturalLightOptimizerShow.IsInUse();
        }

        public static void DeleteNLOProgramming(NaturalLightOptimizerShowModelView naturalLightOptimizerShow)
        {
            naturalLightOptimizerShow.DeleteNLOProgramming();
        }

        public static void DeleteNLOTemplate(NaturalLightOptimizerShowModelView naturalLightOptimizerShow)
        {
            naturalLightOptimizerShow.Delete();
        }
    }
}
