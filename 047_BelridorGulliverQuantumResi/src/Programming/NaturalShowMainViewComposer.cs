/*
 * Assembles the natural show main screen. The right and bottom view composers go into the
 * curve-guide and graph regions of the main view, and each is named after its view type. The
 * curve-guide assignment popup is registered with its view model so it can be opened and closed by
 * name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Defines the <see cref="NaturalShowMainViewComposer"/> class.
    /// </summary>
    public class NaturalShowMainViewComposer : CompositeViewComposer<NaturalShowMainView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NaturalShowMainViewComposer"/> class.
        /// </summary>
        /// <param name="naturalShowMainViewModel"> The natural show main view model.</param>
        /// <param name="rightViewViewComposer"> The right view composer.</param>
        /// <param name="bottomViewViewComposer"> The bottom view composer.</param>
        public NaturalShowMainViewComposer(NaturalShowMainViewModel naturalShowMainViewModel, ViewComposer<NaturalShowRightViewModel, NaturalShowRightView> rightViewViewComposer, ViewComposer<NaturalShowBottomViewModel, NaturalShowBottomView> bottomViewViewComposer)
            : base(naturalShowMainViewModel)
        {
            AddViewComposerToRegion("NaturalShowCurveGuideRegion", [rightViewViewComposer]);

            AddViewComposerToRegion("NaturalShowGraphRegion", [bottomViewViewComposer]);

            rightViewViewComposer.ViewName = nameof(NaturalShowRightView);
            bottomViewViewComposer.ViewName = nameof(NaturalShowBottomView);

            // The popup's view model closes the popup by calling ClosePopupView with this same
            // nameof key, so the two names must stay identical.
            RegisterViewAsPopUp<NaturalShowCurveGuideAssignPopupViewModel, NaturalShowCurveGuideAssignPopup>(nameof(NaturalShowCurveGuideAssignPopup));
        }
    }
}
