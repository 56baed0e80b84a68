/*
 * One entry of the natural-light-optimizer show list: a real show of the project, or (NLOShowModelView null) the
 * entry that stands for "no show / custom", named by the text it is given.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ExtendedNaturalLightOptimizerShowModelView
    {
        private readonly string name;

        public ExtendedNaturalLightOptimizerShowModelView(NaturalLightOptimizerShowModelView naturalLightOptimizerShowModelView)
        {
            NLOShowModelView = naturalLightOptimizerShowModelView;
        }

        public ExtendedNaturalLightOptimizerShowModelView(string name)
        {
            this.name = name;
        }

        public NaturalLightOptimizerShowModelView NLOShowModelView { get; }

        public override string ToString()
        {
            return NLOShowModelView?.Name ?? name;
        }
    }
}
