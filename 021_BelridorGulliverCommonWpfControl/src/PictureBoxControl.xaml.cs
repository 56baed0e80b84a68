/*
 * Hosts a Windows Forms PictureBox inside WPF and exposes its picture as a bindable Image
 * dependency property. Setting Image, which binds two-way by default, pushes the bitmap into the
 * hosted pictureBox. It then raises the bubbling ValueChanged routed event carrying the old and
 * new images.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using Image = System.Drawing.Image;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for PictureBoxControl.xaml
    /// </summary>
    public partial class PictureBoxControl : UserControl
    {
        public static readonly RoutedEvent ValueChangedEvent;

        public event RoutedPropertyChangedEventHandler<Image> ValueChanged
        {
            add
            {
                AddHandler(ValueChangedEvent, value);
            }
            remove
            {
                RemoveHandler(ValueChangedEvent, value);
            }
        }
        public PictureBoxControl()
        {
            InitializeComponent();
        }

        public static DependencyProperty ImageProperty;
        static PictureBoxControl()
        {
            ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
                                                      typeof(RoutedPropertyChangedEventHandler<Image>),
                                                      typeof(PictureBoxControl));
            PropertyChangedCallback imageChangedCallback = new PropertyChangedCallback(ImageChanged);
            // Registered under the name Image with a null default, so the change callback
            // does not run until a non-null image is first set.
            ImageProperty = DependencyProperty.Register("Image", typeof(Image), typeof(PictureBoxControl), new FrameworkPropertyMetadata((Image)null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, imageChangedCallback));         
        }
        public Image Image
        {
            get
            {
                return (Image)GetValue(ImageProperty);
            }
            set
            {
                SetValue(ImageProperty, value);
            }

        }

        /// <summary>
        /// Assigning null clears the displayed picture, and the routed event is raised only after
        /// the PictureBox has been updated, so handlers see the new picture already shown.
        /// </summary>
        private static void ImageChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            PictureBoxControl pictureBoxControl = (PictureBoxControl)dependencyObject;
            Image oldValue = (Image)args.OldValue;
            Image newValue = (Image)args.NewValue;
            pictureBoxControl.pictureBox.Image = newValue;
            RoutedPropertyChangedEventArgs<Image> e = new RoutedPropertyChangedEventArgs<Image>(oldValue, newValue, PictureBoxControl.ValueChangedEvent);
            pictureBoxControl.OnValueChanged(e);
        }

        /// <summary>
        /// Virtual, so a subclass can act on the change, or suppress the event by not calling the
        /// base.
        /// </summary>
        protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<Image> e)
        {
            RaiseEvent(e);
        }
    }
}
