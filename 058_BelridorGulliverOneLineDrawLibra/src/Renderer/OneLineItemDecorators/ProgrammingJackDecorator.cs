/*
 * Fills the description of a programming jack item on a one-line drawing with its model number and
 * localized placement text, using the base class's description builder and text replacement.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    /// <summary>
    /// Concrete Class Responsible for Decorating Programming Jack Item
    /// </summary>
    public class ProgrammingJackDecorator : PhysicalPositionAwareDecorator
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ProgrammingJackDecorator class
        /// </summary>
        /// <param name="objToDecorate">OneLineItem that need to be decorated</param>
        /// <param name = "pageSizeType"> pageSizeType <see cref="PageSizeType"/></param>
        public ProgrammingJackDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }

        #endregion Constructor

        /// <summary>
        /// Add the required replacement context for generation of description for
        /// One Line Item
        /// </summary>
        public override void FillTextReplacementContext()
        {
            // The item is cast with as, not through GetObjectOfType. The model number is followed
            // by three localized phrases for bottom of panel, labeled and programming jack. These
            // sit in the slots where a processor puts its area, display name and description, and
            // the combined text fills the block's {Text} placeholder.
            var objPanel = ObjToDecorate as OneLineProgrammingJack;
            //// create paramter for modelNumber, Area Name , Display name, description
            var paramList = new List<OneLineItemDescriptionParameter>
                               {
                                  new OneLineItemDescriptionParameter(objPanel.ModelNumber) ,
                                  new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.BOTTOM_OF_PANEL,ReportUtilities.ReportCultureInfo)),
                                  new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.LABELED, ReportUtilities.ReportCultureInfo)), 
                                  new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.PROGRAMMING_JACK, ReportUtilities.ReportCultureInfo)),
                               };
            //// add a text substitution pair for replacement of text in the grid block 
            AddTextReplacement("{Text}", GenerateOneLineDescription(paramList));
        }
    }
}
