/*
 * Holds the annotation panel's settings and turns them into new or edited annotation templates in
 * the project. When no template is selected, the panel is in create mode: changing the mode may
 * swap the name for the project's next free name of that kind, and Done adds a template of that
 * mode. When a floor-plan selection delivers a template, its settings are copied into the
 * properties, and Done writes back only the values that differ before calling Update. Closing the
 * modal dialog resets every field to defaults, so each opening starts from the same state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class AddAnnotationsViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Localized default perimeter name, read once when the view model is built. SelectedMode
        /// compares the current name against it, and IsDefaultNameTemplate refuses new names that
        /// match it.
        /// </summary>
        private string defaulPerimeterName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Perimeter);
        private int fontSize;
        /// <summary>
        /// Weight and style are doubles because the combo boxes offer double lists. They are
        /// truncated to int whenever they are written to a template.
        /// </summary>
        private double weight;
        private double style;
        private string annotationName;
        private string annotationDescription;
        private Brush annotationColor;
        private Brush annotationFill;
        private AnnotationMode selectedMode;
        private AnnotationTemplate selectedTemplate;
        #endregion Fields

        #region Public Properties

        public ICommand DoneCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Derived only from SelectedTemplate, which is why the SelectedTemplate setter also raises
        /// a change for this property. OnDoneCommand branches on it.
        /// </summary>
        public Mode ViewDisplayMode
        {
            get
            {
                if (this.SelectedTemplate == null)
                {
                    return Mode.Create;
                }

                return Mode.Edit;
            }
        }

        /// <summary>
        /// Calls Project.Fetch on every read, so the add methods always work against whatever
        /// project is fetched at that moment.
        /// </summary>
        public Project Project
        {
            get { return Project.Fetch(); }
        }

        public AnnotationMode SelectedMode
        {
            get { return this.selectedMode; }
            set
            {
                if (selectedMode != value)
                {
                    // The name is replaced with a new suggestion in three cases: it still equals
                    // the suggestion for the old mode, the new mode is Cloud, or the new mode is
                    // Perimeter and the name equals the default perimeter name. Any other name is
                    // left as typed.
                    bool shouldUpdateName = true;
                    // Check whether the name should be updated. 
                    if (this.AnnotationName != GetNextAvailableAnnotationName())
                    {
                        if (value != AnnotationMode.Perimeter || this.AnnotationName != defaulPerimeterName)
                        {
                            if (value != AnnotationMode.Cloud)
                            {
                                shouldUpdateName = false; // no update when previous mode has custom annotation name. ie Line, Note.
                            }
                        }
                    }

                    this.selectedMode = value;

                    if (shouldUpdateName)
                    {
                        // Fetched after the assignment so the suggestion belongs to the new mode.
                        // It goes through the property setter, so the default-name check applies
                        // to it as well.
                        AnnotationName = GetNextAvailableAnnotationName();
                    }
                    
                    this.RaisePropertyChangedEvent("SelectedMode");
                }
            }
        }

        public AnnotationTemplate SelectedTemplate
        {
            get { return this.selectedTemplate; }
            set
            {
                // Only a different reference raises notifications. Reassigning the same template
                // does nothing.
                if (this.selectedTemplate != value)
                {
                    this.selectedTemplate = value;
                    this.RaisePropertyChangedEvent("SelectedTemplate");
                    this.RaisePropertyChangedEvent("ViewDisplayMode");
                }
            }
        }

        /// <summary>
        /// The option lists come straight from FloorPlanUtilities and are what the combo boxes and
        /// colour lists bind to.
        /// </summary>
        public IList<int> FontSizes
        {
            get
            {
                return FloorPlanUtilities.FontSizeOptions;
            }
        }

        public IList<double> LineWeights
        {
            get
            {
                return FloorPlanUtilities.LineWeightOptions;
            }
        }

        public IList<double> CloudStyleOptions
        {
            get
            {
                return FloorPlanUtilities.CloudStyleOptions;
            }
        }

        public IList<Brush> ColorOptions
        {
            get
            {
                return FloorPlanUtilities.ColorOptions;
            }
        }

        /// <summary>
        /// FontSize, Weight and Style raise a notification on every assignment, even when the value
        /// is unchanged, and accept any value without range checks.
        /// </summary>
        public int FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                this.fontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        public double Weight
        {
            get
            {
                return this.weight;
            }
            set
            {
                this.weight = value;
                OnPropertyChanged("Weight");
            }
        }

        public double Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
                OnPropertyChanged("Style");
            }
        }

        public string AnnotationDescription
        {
            get { return this.annotationDescription; }
            set
            {
                if (this.annotationDescription != value)
                {
                    this.annotationDescription = value;
                    this.RaisePropertyChangedEventAsync("AnnotationDescription");
                }
            }
        }

        public string AnnotationName
        {
            get { return this.annotationName; }
            set
            {
                if (this.annotationName != value)
                {
                    // The check runs before the field is written, so a refused name leaves the
                    // previous name in place. The exception carries the localized error key to the
                    // caller that set the name.
                    if (IsDefaultNameTemplate(value))
                    {
                        throw new PreValidationException(I18NStringKey.Template_Name_Default_Error);
                    }
                                       
                    this.annotationName = value;
                    this.RaisePropertyChangedEventAsync("AnnotationName");
                }
            }
        }

        /// <summary>
        /// Returns true in two cases. The first is creating a perimeter: no template selected and
        /// the mode is Perimeter. The second is editing a perimeter template whose IsDefault is
        /// false. In both cases the trimmed value must equal the default name, ignoring case.
        /// Renaming the default perimeter template itself to that name is allowed.
        /// </summary>
        private bool IsDefaultNameTemplate(string value)
        {
            // Check whether user enter default name  perimeter
            return (this.SelectedTemplate == null && this.SelectedMode == AnnotationMode.Perimeter &&
                     string.Equals(value.Trim(), this.defaulPerimeterName, StringComparison.InvariantCultureIgnoreCase)) || 
                     (this.SelectedTemplate != null && this.SelectedTemplate is PerimeterAnnotationTemplate &&
                     !((PerimeterAnnotationTemplate)this.SelectedTemplate).IsDefault && 
                     string.Equals(value.Trim(), this.defaulPerimeterName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// No equality check. Null is accepted, and it is what OnTemplateSelected stores when a
        /// template's colour matches none of ColorOptions.
        /// </summary>
        public Brush AnnotationColor
        {
            get { return this.annotationColor; }
            set
            {
                this.annotationColor = value;
                this.OnPropertyChanged("AnnotationColor");
            }
        }

        public Brush AnnotationFill
        {
            get { return this.annotationFill; }
            set
            {
                this.annotationFill = value;
                this.OnPropertyChanged("AnnotationFill");
            }
        }

        #endregion Public Properties

        #region Constructor

        public AddAnnotationsViewModel()
        {
            // Gives the panel its defaults and a suggested Note name before any view binds to it.
            this.ResetFields();
        }

        #endregion

        #region Overridden Public Methods

        /// <summary>
        /// Floor-plan template selections feed OnTemplateSelected. The modal-dialog clear message
        /// triggers ResetFields, so the next opening starts from defaults.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Listen to annotation templates selected on the floor plan.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                this.OnTemplateSelected,
                args => args.UIContext == QuantumResiUIContext.FloorPlan);

            this.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(
                OnClosePopup,
                UICommunicationType.ClearModalDialog);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // DoneCommand is bound to the Done button. CancelCommand closes the popup without
            // writing anything to the project.
            this.DoneCommand = new DelegateCommand<object>(OnDoneCommand);
            this.CancelCommand = new DelegateCommand<object>(OnCancelCommand);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Chooses add or update from ViewDisplayMode. The popup closes only when that step
        /// completes. A PreValidationException skips the close and shows its message, leaving the
        /// entries in place to correct.
        /// </summary>
        private void OnDoneCommand(object parameter)
        {
            try
            {
                if (this.ViewDisplayMode == Mode.Create)
                {
                    AddNewAnnotation();
                }
                else
                {
                    this.UpdateAnnotation();
                }

                this.ClosePopupView("AddAnnotationsView");
            }
            catch (PreValidationException e)
            {
                this.MessageDialogService.ShowError(e.Message);
            }
        }

        private void OnCancelCommand(object parameter)
        {
            this.ClosePopupView("AddAnnotationsView");
        }

        /// <summary>
        /// Runs on the dialog-clear message, restoring defaults for the next opening.
        /// </summary>
        private void OnClosePopup(UICommunicationEventArgs e)
        {
            this.ResetFields();
        }

        /// <summary>
        /// Dispatches on the selected template's type, and any other type writes nothing. Each
        /// Update method reads the template from FloorPlanViewCommonData's shared selection and
        /// casts it, so that selection must be the same kind as SelectedTemplate or the cast throws
        /// InvalidCastException.
        /// </summary>
        private void UpdateAnnotation()
        {
            switch (this.SelectedTemplate.ObjectType)
            {
                case ObjectType.LineAnnotationTemplate:
                    UpdateLineAnnotation();
                    break;
                case ObjectType.NoteAnnotationTemplate:
                    UpdateNoteAnnotation();
                    break;
                case ObjectType.PerimeterAnnotationTemplate:
                    UpdatePerimeterAnnotation();
                    break;
                case ObjectType.CloudAnnotationTemplate:
                    UpdateCloudAnnotation();
                    break;
            }
        }

        /// <summary>
        /// Compares each setting with the template, assigns it only when it differs, and calls
        /// Update once at the end if anything changed. A brush is compared by turning it into its
        /// text form and parsing that into a Color. For example, a SolidColorBrush of opaque red
        /// gives #FFFF0000, which parses back to the same Color.
        /// </summary>
        private void UpdateLineAnnotation()
        {
            LineAnnotationTemplate lineAnnotationTemplate = (LineAnnotationTemplate)FloorPlanViewCommonData.GetInstance().SelectedAnnotationTemplate;
            lineAnnotationTemplate.Name = AnnotationName;
            string colorString = string.Empty;
            bool isupdated = false;

            // A null colour, as left by an unmatched template colour, keeps the template's stored
            // colour.
            if (AnnotationColor != null)
            {
                colorString = AnnotationColor.ToString();
                if (!string.IsNullOrEmpty(colorString) && lineAnnotationTemplate.LineColor != (Color)ColorConverter.ConvertFromString(colorString))
                {
                    lineAnnotationTemplate.LineColor = (Color)ColorConverter.ConvertFromString(colorString);
                    isupdated = true;
                }
            }

            // The cast truncates, so a weight of 2.5 is compared and saved as 2.
            if (lineAnnotationTemplate.LineWidth != (int)Weight)
            {
                lineAnnotationTemplate.LineWidth = (int)Weight;
                isupdated = true;
            }

            if (isupdated)
            {
                lineAnnotationTemplate.Update();
            }
        }

        private void UpdatePerimeterAnnotation()
        {
            PerimeterAnnotationTemplate perimeterAnnotationTemplate = (PerimeterAnnotationTemplate)FloorPlanViewCommonData.GetInstance().SelectedAnnotationTemplate;
            perimeterAnnotationTemplate.Name = AnnotationName;
            string colorString = string.Empty;
            string fillString = string.Empty;
            bool isupdated = false;

            if (AnnotationColor != null)
            {
                colorString = AnnotationColor.ToString();
                if (!string.IsNullOrEmpty(colorString) && perimeterAnnotationTemplate.LineColor != (Color)ColorConverter.ConvertFromString(colorString))
                {
                    perimeterAnnotationTemplate.LineColor = (Color)ColorConverter.ConvertFromString(colorString);
                    isupdated = true;
                }
            }

            // The fill is handled like the line colour, and a null fill keeps the stored fill.
            if (AnnotationFill != null)
            {
                fillString = AnnotationFill.ToString();
                if (!string.IsNullOrEmpty(fillString) && perimeterAnnotationTemplate.FillColor != (Color)ColorConverter.ConvertFromString(fillString))
                {
                    perimeterAnnotationTemplate.FillColor = (Color)ColorConverter.ConvertFromString(fillString);
                    isupdated = true;
                }
            }

            if (perimeterAnnotationTemplate.LineWidth != (int)Weight)
            {
                perimeterAnnotationTemplate.LineWidth = (int)Weight;
                isupdated = true;
            }

            if (isupdated)
            {
                perimeterAnnotationTemplate.Update();
            }
        }

        private void UpdateCloudAnnotation()
        {
            CloudAnnotationTemplate cloudAnnotationTemplate = (CloudAnnotationTemplate)FloorPlanViewCommonData.GetInstance().SelectedAnnotationTemplate;
            cloudAnnotationTemplate.Name = AnnotationName;
            string colorString = string.Empty;
            bool isupdated = false;

            if (AnnotationColor != null)
            {
                colorString = AnnotationColor.ToString();
                if (!string.IsNullOrEmpty(colorString) && cloudAnnotationTemplate.LineColor != (Color)ColorConverter.ConvertFromString(colorString))
                {
                    cloudAnnotationTemplate.LineColor = (Color)ColorConverter.ConvertFromString(colorString);
                    isupdated = true;
                }
            }

            if (cloudAnnotationTemplate.LineWidth != (int)Weight)
            {
                cloudAnnotationTemplate.LineWidth = (int)Weight;
                isupdated = true;
            }

            // Style is truncated to int like Weight, so 3.7 becomes 3.
            if (cloudAnnotationTemplate.Style != (int)Style)
            {
                cloudAnnotationTemplate.Style = (int)Style;
                isupdated = true;
            }

            // Plain string comparison, so going from null to an empty string counts as a change.
            if (cloudAnnotationTemplate.Description != AnnotationDescription)
            {
                cloudAnnotationTemplate.Description = AnnotationDescription;
                isupdated = true;
            }

            if (isupdated)
            {
                cloudAnnotationTemplate.Update();
            }
        }

        private void UpdateNoteAnnotation()
        {
            NoteAnnotationTemplate noteAnnotationTemplate = (NoteAnnotationTemplate)FloorPlanViewCommonData.GetInstance().SelectedAnnotationTemplate;
            noteAnnotationTemplate.Name = AnnotationName;
            string colorString = string.Empty;
            bool isupdated = false;

            if (AnnotationColor != null)
            {
                colorString = AnnotationColor.ToString();
                if (!string.IsNullOrEmpty(colorString) && noteAnnotationTemplate.FontColor != (Color)ColorConverter.ConvertFromString(colorString))
                {
                    noteAnnotationTemplate.FontColor = (Color)ColorConverter.ConvertFromString(colorString);
                    isupdated = true;
                }
            }

            // The font size is an int on both sides and is compared without conversion.
            if (noteAnnotationTemplate.FontSize != FontSize)
            {
                noteAnnotationTemplate.FontSize = FontSize;
                isupdated = true;
            }

            if (isupdated)
            {
                noteAnnotationTemplate.Update();
            }
        }

        /// <summary>
        /// Creates a template of the current mode. A mode outside these four adds nothing, yet Done
        /// still closes the popup.
        /// </summary>
        private void AddNewAnnotation()
        {
            switch (this.SelectedMode)
            {
                case AnnotationMode.Line:
                    AddLineAnnotation();
                    break;

                case AnnotationMode.Note:
                    AddNoteAnnotation();
                    break;

                case AnnotationMode.Perimeter:
                    AddPerimeterAnnotation();
                    break;

                case AnnotationMode.Cloud:
                    AddCloudAnnotation();
                    break;
            }
        }

        private void AddLineAnnotation()
        {
            // The project creates the template under the current name. Colour, width and
            // visibility are set on the returned object afterwards.
            LineAnnotationTemplate lineAnnotationTemplate = Project.AddNewLineAnnotationTemplate(AnnotationName);
            string colorString = (this.AnnotationColor ?? FloorPlanUtilities.DefaultColorOption).ToString();
            lineAnnotationTemplate.LineColor = (Color)ColorConverter.ConvertFromString(colorString);
            lineAnnotationTemplate.LineWidth = (int)Weight; 
            // Every new template starts with ReportDisplayState set to LayerState.On.
            lineAnnotationTemplate.ReportDisplayState = LayerState.On;
        }

        private void AddPerimeterAnnotation()
        {
            PerimeterAnnotationTemplate perimeterAnnotationTemplate = Project.AddNewPerimeterAnnotationTemplate(AnnotationName);
            string colorString = (this.AnnotationColor ?? FloorPlanUtilities.DefaultColorOption).ToString();
            // Only the perimeter uses both brushes: one for the outline and one for the fill.
            string fillString = (this.AnnotationFill ?? FloorPlanUtilities.DefaultFillOption).ToString();
            perimeterAnnotationTemplate.LineColor = (Color)ColorConverter.ConvertFromString(colorString);
            perimeterAnnotationTemplate.FillColor = (Color)ColorConverter.ConvertFromString(fillString);
            perimeterAnnotationTemplate.LineWidth = (int)Weight;
            perimeterAnnotationTemplate.ReportDisplayState = LayerState.On;
        }

        private void AddCloudAnnotation()
        {
            CloudAnnotationTemplate cloudAnnotationTemplate = Project.AddNewCloudAnnotationTemplate(AnnotationName);

             // The cloud is the only kind that stores the description text.
             cloudAnnotationTemplate.Description = AnnotationDescription;

            string colorString = (this.AnnotationColor ?? FloorPlanUtilities.DefaultColorOption).ToString();
            cloudAnnotationTemplate.LineColor = (Color)ColorConverter.ConvertFromString(colorString);
            cloudAnnotationTemplate.LineWidth = (int)Weight;
            // Style is truncated to int, so the chosen cloud style keeps only its whole part.
            cloudAnnotationTemplate.Style = (int)Style;
            cloudAnnotationTemplate.ReportDisplayState = LayerState.On;
        }

        private void AddNoteAnnotation()
        {
            NoteAnnotationTemplate noteAnnotationTemplate = Project.AddNewNoteAnnotationTemplate(AnnotationName);
            string colorString = (this.AnnotationColor ?? FloorPlanUtilities.DefaultColorOption).ToString();
            // For notes the chosen colour becomes the font colour, not a line colour.
            noteAnnotationTemplate.FontColor = (Color)ColorConverter.ConvertFromString(colorString);
            noteAnnotationTemplate.FontSize = FontSize;
            noteAnnotationTemplate.ReportDisplayState = LayerState.On;
        }

        private void OnTemplateSelected(UIEventArgs args)
        {
            // Data that is not an AnnotationTemplate yields null. This clears SelectedTemplate and
            // returns the panel to create mode while keeping the current settings.
            AnnotationTemplate selectedTemplate = args.Data as AnnotationTemplate;

            this.SelectedTemplate = selectedTemplate;

            if (selectedTemplate != null)
            {
                if (this.SelectedTemplate == selectedTemplate)
                {
                    // Setting SelectedMode first may run the name suggestion in its setter. The
                    // template's own name is assigned after the switch so it wins.
                    switch (this.SelectedTemplate.ObjectType)
                    {
                        case ObjectType.LineAnnotationTemplate:
                            this.SelectedMode = AnnotationMode.Line;
                            // Picks the first SolidColorBrush in ColorOptions whose Color equals
                            // the stored one. If none matches, the property becomes null, which
                            // the Update methods treat as no colour change.
                            this.AnnotationColor = this.ColorOptions.OfType<SolidColorBrush>().FirstOrDefault(br => br.Color.Equals(((LineAnnotationTemplate)this.SelectedTemplate).LineColor));
                            this.Weight = ((LineAnnotationTemplate)this.SelectedTemplate).LineWidth;
                            break;
                        case ObjectType.NoteAnnotationTemplate:
                            this.SelectedMode = AnnotationMode.Note;
                            this.AnnotationColor = this.ColorOptions.OfType<SolidColorBrush>().FirstOrDefault(br => br.Color.Equals(((NoteAnnotationTemplate)this.SelectedTemplate).FontColor));
                            this.FontSize = ((NoteAnnotationTemplate)this.SelectedTemplate).FontSize;
                            break;
                        case ObjectType.PerimeterAnnotationTemplate:
                            this.SelectedMode = AnnotationMode.Perimeter;
                            this.AnnotationColor = this.ColorOptions.OfType<SolidColorBrush>().FirstOrDefault(br => br.Color.Equals(((PerimeterAnnotationTemplate)this.SelectedTemplate).LineColor));
                            this.AnnotationFill = this.ColorOptions.OfType<SolidColorBrush>().FirstOrDefault(br => br.Color.Equals(((PerimeterAnnotationTemplate)this.SelectedTemplate).FillColor));
                            this.Weight = ((PerimeterAnnotationTemplate)this.SelectedTemplate).LineWidth;
                            break;
                        case ObjectType.CloudAnnotationTemplate:
                            this.SelectedMode = AnnotationMode.Cloud;
                            this.AnnotationColor = this.ColorOptions.OfType<SolidColorBrush>().FirstOrDefault(br => br.Color.Equals(((CloudAnnotationTemplate)this.SelectedTemplate).LineColor));
                            CloudAnnotationTemplate cloudAnnotationTemplate = (CloudAnnotationTemplate)this.SelectedTemplate;
                            this.Weight = cloudAnnotationTemplate.LineWidth;
                            // Style and Weight are ints on the template and widen to double here,
                            // so 2 becomes 2.0 to match the option lists.
                            this.Style = cloudAnnotationTemplate.Style;
                            this.AnnotationDescription = cloudAnnotationTemplate.Description;
                            break;
                    }

                    // Runs through the AnnotationName setter, so the default-name check applies to
                    // the loaded name too.
                    this.AnnotationName = this.SelectedTemplate.Name;
                }
            }

            // Raised again after all fields are loaded, through the async variant.
            this.RaisePropertyChangedEventAsync("SelectedTemplate");
        }

        /// <summary>
        /// Font, weight, style and colours are written to their fields directly, and their
        /// notifications are raised together at the end. Mode and name go through their setters so
        /// the suggestion logic runs. Defaults are font 12, weight 2, style 2 and Note mode.
        /// </summary>
        private void ResetFields()
        {
            this.SelectedTemplate = null;
            this.fontSize = 12;
            this.weight = 2d;
            this.style = 2d;
            this.annotationColor = FloorPlanUtilities.DefaultColorOption;
            this.annotationFill = FloorPlanUtilities.DefaultFillOption;
            this.SelectedMode = AnnotationMode.Note;
            this.AnnotationName = GetNextAvailableAnnotationName();
            this.AnnotationDescription = string.Empty;
            this.RaisePropertyChangedEvent("Weight");
            this.RaisePropertyChangedEvent("Style");
            this.RaisePropertyChangedEvent("FontSize");
            this.RaisePropertyChangedEvent("AnnotationColor");
            this.RaisePropertyChangedEvent("AnnotationFill");
            this.RaisePropertyChangedEvent("AnnotationDescription");
        }

        /// <summary>
        /// Maps the mode field to its template type and asks the project for the next free name of
        /// that type. It returns null when no project is fetched or the mode matches none of the
        /// four types. Reading the field rather than the property is what lets SelectedMode's
        /// setter ask about the old mode.
        /// </summary>
        private string GetNextAvailableAnnotationName()
        {
            string name = null;
            Project project = Project.Fetch();

            if (project != null)
            {
                ObjectType itemType = ObjectType.None;
                switch (this.selectedMode)
                {
                    case AnnotationMode.Note:
                        itemType = ObjectType.NoteAnnotationTemplate;
                        break;

                    case AnnotationMode.Line:
                        itemType = ObjectType.LineAnnotationTemplate;
                        break;

                    case AnnotationMode.Perimeter:
                        itemType = ObjectType.PerimeterAnnotationTemplate;
                        break;
                    case AnnotationMode.Cloud:
                        itemType = ObjectType.CloudAnnotationTemplate;
                        break;
                }

                if (itemType != ObjectType.None)
                {
                    name = project.GetNextAvailableNameInList(itemType, 1);
                }
            }

            return name;
        }
        #endregion Private methods
    }
}
