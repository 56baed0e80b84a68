/*
 * Backs a confirmation popup shown when an area template or a riser is applied to floor-plan areas
 * that already have one. One of the Initialize methods stores the target areas and, from them,
 * picks the title, the messages and the handler bound to GenerateTemplateCommand. The cancel
 * command and every handler close all callout popups on the selected floor's drawing canvas. The
 * selected template comes from ViewStateManager and the selected riser from
 * FloorPlanViewCommonData, and both are read when a command runs rather than at setup. The
 * handlers return without acting while their target list is still null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class GenerateSOOForAreaTemplatePopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Target areas for template assignment; set only by Initialize(IEnumerable&lt;Area&gt;)
        /// and null until then.
        /// </summary>
        private IEnumerable<Area> applyToAreas;
        /// <summary>
        /// Target areas for riser reassignment; set only by InitializeForRiser.
        /// </summary>
        private IEnumerable<GraphicalArea> applyToGraphicalAreas;

        public string DisplayMessage { get; private set; }
        public string Title { get; private set; }
        public string ActionMessage { get; private set; }
        public ICommand GenerateTemplateCommand { get; private set; }
        public ICommand CancelTemplateAutoGenerateCommand { get; private set; }
        /// <summary>
        /// Read from the shared view state on every access, so it follows later template
        /// selections.
        /// </summary>
        public AreaTemplate AreaTemplate { get { return ViewStateManager.Instance.SelectedAreaTemplate; } }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Default handler; InitailizeDisplayMessage and InitializeForRiser may later rebind
            // GenerateTemplateCommand to a different action.
            GenerateTemplateCommand = new DelegateCommand<object>(OnAutoGenerateTemplate);
            CancelTemplateAutoGenerateCommand = new DelegateCommand<object>(OnCancelAutoGenerateTemplate);
        }

        private void OnAutoGenerateTemplate(object parameter)
        {
            var newTemplate = ViewStateManager.Instance.SelectedAreaTemplate;

            if (newTemplate == null || applyToAreas == null)
            {
                return;
            }

            foreach (var area in applyToAreas)
            {
                // Each area is tried on its own and a PreValidationException is swallowed, so one
                // rejected area does not stop the rest from being reassigned.
                try
                {
                    var existingTemplate = area.AssociatedAreaTemplate;

                    // When the area's current template is not flagged IsTemplate, CopyChildren is
                    // called on it with the new template before the assignment is replaced.
                    if (existingTemplate != null && !existingTemplate.IsTemplate)
                    {
                        existingTemplate.CopyChildren(newTemplate);
                    }

                    area.UnAssignCurrentAndAssignAreaTemplate(newTemplate);
                }
                catch (PreValidationException)
                {
                }
            }

            // Reached only when a template and target areas exist; closes the callouts on the
            // selected floor's canvas and refreshes area opacity for the newly applied template.
            var canvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            canvas.ExitAllCallOutPopup();

            FloorPlanRenderer.Instance.UpdateAreasOpacityForSelectedTemplate(newTemplate, canvas);
        }

        private void OnAssignTemplateWithNonCompatibleOrAlreadAssigned(object parameter)
        {
            try
            {
                var newAreaTemplate = ViewStateManager.Instance.SelectedAreaTemplate;

                if (newAreaTemplate == null || applyToAreas == null)
                {
                    return;
                }

                // List.ForEach stops at the first PreValidationException, so areas after a
                // rejected one keep their old template; the error is shown and the popups are then
                // closed.
                applyToAreas.ToList().ForEach(area => area.UnAssignCurrentAndAssignAreaTemplate(newAreaTemplate));
            }
            catch (PreValidationException ex)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
            }

            OnCancelAutoGenerateTemplate(parameter);
        }

        private void OnAssignRiserToAlreadAssigned(object parameter)
        {
            try
            {
                // Handler-mode changes are blocked while risers are swapped and restored in the
                // finally block, even on the early return or an error.
                FloorPlanViewCommonData.Instance.CanChangeHandlerMode = false;

                var newRiser = FloorPlanViewCommonData.Instance.SelectedRiser;

                if (newRiser == null || applyToGraphicalAreas == null)
                {
                    return;
                }

                applyToGraphicalAreas.ToList().ForEach(graphicalArea =>
                {
                    if (graphicalArea.AssociatedRiser != null)
                    {
                        graphicalArea.AssociatedRiser.UnassignGraphicalObject(graphicalArea);
                    }

                    newRiser.AssignGraphicalArea(graphicalArea);
                });
            }
            catch (PreValidationException ex)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
            }
            finally
            {
                FloorPlanViewCommonData.Instance.CanChangeHandlerMode = true;
            }

            OnCancelAutoGenerateTemplate(parameter);
        }

        private void OnCancelAutoGenerateTemplate(object obj)
        {
            var canvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            canvas.ExitAllCallOutPopup();
        }

        private void InitailizeDisplayMessage()
        {
            var template = ViewStateManager.Instance.SelectedAreaTemplate;
            var firstArea = applyToAreas.FirstOrDefault();
            var isAreaCompatible = AreaItemsValidator.Instance.IsAreaCompatibleForTemplate(firstArea, template);

            if (firstArea.AssociatedAreaTemplate != null && !firstArea.AssociatedAreaTemplate.IsTemplateAutoGenerated
                && firstArea.AssociatedAreaTemplate != template)
            {
                DisplayMessage = languageManager.GetString(I18NStringKey.TEMPLATE_AUTO_GENERATE_ASSIGN_WARNING_MESSAGE_ONE);
                Title = languageManager.GetString(I18NStringKey.TEMPLATE_AUTO_GENERATE_COPY_WARNING_TITLE);
                ActionMessage = languageManager.GetString(I18NStringKey.TEMPLATE_AUTO_GENERATE_COPY_WARNING_TITLE);
                GenerateTemplateCommand = new DelegateCommand<object>(OnAssignTemplateWithNonCompatibleOrAlreadAssigned);
            }
            else if (!isAreaCompatible)
            {
                DisplayMessage = languageManager.GetString(I18NStringKey.AREA_TEMPLATE_UNASSIGNMENT_REASON_NOT_SUPPORTED_BY_CURRENT_PRODUCT_MESSAGE);
                Title = languageManager.GetString(I18NStringKey.AREA_TEMPLATE_UNASSIGNMENT_REASON_NOT_SUPPORTED_BY_CURRENT_PRODUCT_TITLE);
                ActionMessage = languageManager.GetString(I18NStringKey.SEND_TO_BACK);
                GenerateTemplateCommand = new DelegateCommand<object>(OnAssignTemplateWithNonCompatibleOrAlreadAssigned);
            }
        }

        public void Initialize(IEnumerable<Area> areas)
        {
            Initialize();
            // The areas must be stored before the message is chosen, because
            // InitailizeDisplayMessage reads them.
            applyToAreas = areas;
            InitailizeDisplayMessage();
        }

        public void InitializeForRiser(IEnumerable<GraphicalArea> areas)
        {
            Initialize();
            applyToGraphicalAreas = areas;
            var risers = new List<string>();

            // Collects names of real risers only; areas with no riser or with the unspecified
            // riser are left out. Example: areas on R1, R1 and R2 give "R1, R2" after Distinct.
            areas.ForEach(area =>
            {
                if (area.AssociatedRiser != null && !area.AssociatedRiser.IsUnspecifiedRiser)
                {
                    risers.Add(area.AssociatedRiser.Name);
                }
            });
            var message = string.Join(", ", risers.Distinct());
            DisplayMessage = languageManager.GetString(I18NStringKey.RISER_TEST_MESSAGE, message);
            Title = languageManager.GetString(I18NStringKey.RISER_PLAN_COPY_RISER_TITLE);
            ActionMessage = languageManager.GetString(I18NStringKey.OVERRIDE);
            GenerateTemplateCommand = new DelegateCommand<object>(OnAssignRiserToAlreadAssigned);
        }
    }
}
