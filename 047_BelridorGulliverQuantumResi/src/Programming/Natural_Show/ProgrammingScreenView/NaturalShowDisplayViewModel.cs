/*
 * Pairs a natural show with an assignable object and a min and max CCT chosen by the caller,
 * exposing them read-only for display. Name, the show's own CCT range and DoesAffectIntensity are
 * read from the show on every access. The object and the associated bounds are fixed at
 * construction.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming.Natural_Show.ProgrammingScreenView
{
    public class NaturalShowDisplayViewModel : ViewModelBase
    {
        private NaturalShowModelView _naturalShowModelView;
        private AssignableObjectModelViewBase _assignableObjectModelView;
        /// <summary>
        /// The constructor always replaces these defaults, so no reader ever sees them.
        /// </summary>
        private int _associatedMinCCT = int.MinValue;
        private int _associatedMaxCCT = int.MaxValue;

        public NaturalShowDisplayViewModel(NaturalShowModelView naturalShowModelView, AssignableObjectModelViewBase assignableObjectModelView, int associatedMinCCT, int associatedMaxCCT)
        {
            _naturalShowModelView = naturalShowModelView;
            _assignableObjectModelView = assignableObjectModelView;
            _associatedMinCCT = associatedMinCCT;
            _associatedMaxCCT = associatedMaxCCT;
        }

        /// <summary>
        /// Goes through the property, so a null show throws here rather than in the constructor.
        /// </summary>
        public string Name => NaturalShowModelView.Name;

        public NaturalShowModelView NaturalShowModelView
        {
            get { return _naturalShowModelView; }
        }

        public int NaturalShowMinCCT
        {
            get { return _naturalShowModelView.NaturalShowMinCCT; }
        }


        public int NaturalShowMaxCCT
        {
            get { return _naturalShowModelView.NaturalShowMaxCCT; }
        }


        public int AssociatedAssignableObjectMinCCT
        {
            get { return _associatedMinCCT; }
        }


        public int AssociatedAssignableObjectMaxCCT
        {
            get { return _associatedMaxCCT; }
        }

        public AssignableObjectModelViewBase AssignableObjectModelView
        {
            get { return _assignableObjectModelView; }
        }

        public bool DoesAffectIntensity
        {
            get { return NaturalShowModelView.DoesAffectIntensity; }
        }
    }
}
