/*
 * Shows a wrapping text message whose text the XAML binds by element name to ErrorMessage, so
 * setting that property updates the view at once. OnInitialize is the ICustomMessageView entry
 * point and simply stores the message it receives.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// ErrorMessagePopupView window which will help to display error message if any business validation error occurred  
    /// </summary>
    public partial class ErrorMessagePopupView : UserControl, ICustomMessageView
    {
        #region DependencyProperty

        /// <summary>
        /// DependencyProperty for ErrorMessageProperty
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register(nameof(ErrorMessage), typeof(string), typeof(ErrorMessagePopupView), new UIPropertyMetadata(string.Empty));
        #endregion

        #region Constructor
        public ErrorMessagePopupView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Error message property
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                // Defaults to an empty string, so the view shows nothing until a message is set.
                return ((string)(GetValue(ErrorMessageProperty)));
            }

            set
            {
                SetValue(ErrorMessageProperty, value);
            }
        }
        #endregion

        #region Public method

        /// <summary>
        /// Interface method which will call with its call with view message 
        /// </summary>
        /// <param name="messgae"></param>
        public void OnInitialize(string messgae)
        {
            // Each call replaces any earlier message, and a null message is stored as given.
            this.ErrorMessage = messgae;
        }

        #endregion
    }
}
