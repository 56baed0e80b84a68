/*
 * Switches one content host between a display look (EditableContentTemplate) and an edit look
 * (EditingTemplate) by replacing its Template. Enter or a double-click starts an edit when CanEdit
 * is true. Enter, Escape or keyboard focus leaving the control returns it to display mode. Setting
 * IsEditing from code or a binding goes through IsEditingChanged into the same two paths, and
 * ending a real edit executes the ContentModified command with the current Content.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Belridor.Gulliver.CommonWpfControls
{
    public class EditableContentControl : ContentControl
    {
        #region  DependecyProperty
        public ControlTemplate EditableContentTemplate
        {
            get { return (ControlTemplate)GetValue(EditableContentTemplateProperty); }
            set { SetValue(EditableContentTemplateProperty, value); }
        }

        public ControlTemplate EditingTemplate
        {
            get { return (ControlTemplate)GetValue(EditingTemplateProperty); }
            set { SetValue(EditingTemplateProperty, value); }
        }

        public ICommand ContentModified
        {
            get { return (ICommand)GetValue(ContentModifiedProperty); }
            set { SetValue(ContentModifiedProperty, value); }
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set
            {
                bool preValue = IsEditing;
                SetValue(IsEditingProperty, value);
                this.OnPropertyChanged(new DependencyPropertyChangedEventArgs(IsEditingProperty, preValue, IsEditing));
            }
        }

        /// <summary>
        /// Defaults to true and only gates starting an edit; turning it off during an edit does not
        /// end that edit.
        /// </summary>
        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }

        public static readonly DependencyProperty EditingTemplateProperty =
        DependencyProperty.Register("EditingTemplate", typeof(ControlTemplate), typeof(EditableContentControl));

        public static readonly DependencyProperty EditableContentTemplateProperty =
        DependencyProperty.Register("EditableContentTemplate", typeof(ControlTemplate), typeof(EditableContentControl),
        new PropertyMetadata(EditableContentTemplateChanged));

        public static readonly DependencyProperty ContentModifiedProperty =
        DependencyProperty.Register("ContentModified", typeof(ICommand), typeof(EditableContentControl));

        public static readonly DependencyProperty IsEditingProperty =
        DependencyProperty.Register("IsEditing", typeof(bool), typeof(EditableContentControl),
        new PropertyMetadata(IsEditingChanged));

        public static readonly DependencyProperty CanEditProperty =
        DependencyProperty.Register("CanEdit", typeof(bool), typeof(EditableContentControl), new PropertyMetadata(true));
        #endregion

        #region Methods

        /// <summary>
        /// Called when something outside of the EditableContentControl gets focus. We
        /// want the content of the EditableContentControl to be committed if we lose focus
        /// because the EditableContentControl has standard focus behavior (i.e. we will
        /// lose focus to the content surface of the application).
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            // Commits only when focus leaves the control and all of its descendants during an
            // edit, so moving focus between elements inside the editing template keeps the edit
            // open.
            if (this.IsEditing && !(bool)e.NewValue)
            {
                this.GotoEditableMode();
            }

        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);


        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.Key)
            {
                // Return toggles the mode: from display mode it starts an edit, and from edit mode
                // it commits. Marking the key handled keeps it from reaching later handlers of the
                // routed event.
                case Key.Return:
                    if (!IsEditing)
                    {
                        e.Handled = true;
                        this.GotoEditingMode();
                    }
                    else
                    {
                        e.Handled = true;
                        GotoEditableMode();
                        // The editing template's elements have just been replaced, so focus goes
                        // back to the control itself and the next Return still arrives here.
                        Focus();
                    }
                    break;

                // Escape leaves edit mode the same way Return does, so ContentModified still
                // executes with the current Content and no earlier value is restored.
                case Key.Escape:
                    if (IsEditing)
                    {
                        e.Handled = true;
                        GotoEditableMode();
                        Focus();
                    }
                    break;


                default:
                    break;
            }
        }

        private bool editInProgress;

        private void GotoEditableMode()
        {
            // Reading and clearing the edit flag before clearing IsEditing makes the command run
            // only when an edit is really ending. Setting IsEditing to false re-enters this method
            // through IsEditingChanged, but that nested call sees the cleared flag and skips the
            // command, so ContentModified executes once per commit.
            bool preValue = editInProgress;
            editInProgress = false;
            this.IsEditing = false;
            this.Template = EditableContentTemplate;

            if (null != ContentModified && preValue)
            {
                ContentModified.Execute(Content);
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (!IsEditing)
            {
                e.Handled = true;
                this.GotoEditingMode();
            }
        }
        private void GotoEditingMode()
        {
            if (CanEdit)
            {
                editInProgress = true;
                IsEditing = true;
                this.Template = EditingTemplate;
                // The new template's visual tree is built during layout, so forcing layout here
                // makes its root available as visual child 0 for focusing.
                this.UpdateLayout();
                // If the template root is not an input element, the cast yields null and no
                // element is given logical focus.
                IInputElement child = this.GetVisualChild(0) as IInputElement;

                FocusManager.SetFocusedElement(this, child);
            }
        }

        /// <summary>
        /// Applies the new display template at once, even while an edit is in progress.
        /// </summary>
        private static void EditableContentTemplateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as EditableContentControl).Template = args.NewValue as ControlTemplate;
        }

        private static void IsEditingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue as bool? ?? false)
            {
                (obj as EditableContentControl).GotoEditingMode();
            }
            else if (args.NewValue as bool? == false)
            {
                (obj as EditableContentControl).GotoEditableMode();
            }
        }
        #endregion //Methods
    }
}
