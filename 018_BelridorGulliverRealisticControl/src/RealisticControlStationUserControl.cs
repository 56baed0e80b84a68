/*
 * Carries the appearance settings for a control station preview on a StackPanel, so templates and
 * bindings inside it can read them: finish, faceplate style, faceplate colour, engraving text
 * colour, insert colour and button kit colour. Each setting is a dependency property with a plain
 * CLR wrapper that only gets and sets the registered value. Unless a caller sets them, every
 * instance starts with no finish, the Designer faceplate style, white faceplate, insert and button
 * kit brushes, and black engraving text.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    public class RealisticControlStationUserControl : StackPanel
    {
        public static readonly DependencyProperty FinishProperty = DependencyProperty.Register("Finish", typeof(ColorFinish), typeof(RealisticControlStationUserControl), new UIPropertyMetadata(ColorFinish.None));

        public static readonly DependencyProperty FaceplateStyleProperty = DependencyProperty.Register("FaceplateStyle", typeof(FaceplateStyles), typeof(RealisticControlStationUserControl), new UIPropertyMetadata(FaceplateStyles.Designer));

        /// <summary>
        /// The default brush is created once, at registration, so every instance that never sets
        /// FaceplateColor reads the same white brush object.
        /// </summary>
        public static readonly DependencyProperty FaceplateColorProperty = DependencyProperty.Register("FaceplateColor", typeof(Brush), typeof(RealisticControlStationUserControl), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        public static readonly DependencyProperty EngravingTextColorProperty = DependencyProperty.Register("EngravingTextColor", typeof(Brush), typeof(RealisticControlStationUserControl), new UIPropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty InsertColorProperty = DependencyProperty.Register("InsertColor", typeof(Brush), typeof(RealisticControlStationUserControl), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticControlStationUserControl), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Points the default style key at this type, so a theme style keyed to
        /// RealisticControlStationUserControl applies instead of the plain StackPanel style.
        /// </summary>
        static RealisticControlStationUserControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RealisticControlStationUserControl), new FrameworkPropertyMetadata(typeof(RealisticControlStationUserControl)));
        }

        public ColorFinish Finish
        {
            get => (ColorFinish)this.GetValue(FinishProperty);
            set => this.SetValue(FinishProperty, value);
        }

        public FaceplateStyles FaceplateStyle
        {
            get => (FaceplateStyles)this.GetValue(FaceplateStyleProperty);
            set => this.SetValue(FaceplateStyleProperty, value);
        }

        public Brush FaceplateColor
        {
            get => (Brush)this.GetValue(FaceplateColorProperty);
            set => this.SetValue(FaceplateColorProperty, value);
        }

        public Brush EngravingTextColor
        {
            get => (Brush)this.GetValue(EngravingTextColorProperty);
            set => this.SetValue(EngravingTextColorProperty, value);
        }

        public Brush InsertColor
        {
            get => (Brush)this.GetValue(InsertColorProperty);
            set => this.SetValue(InsertColorProperty, value);
        }

        public Brush ButtonKitColor
        {
            get => (Brush)this.GetValue(ButtonKitColorProperty);
            set => this.SetValue(ButtonKitColorProperty, value);
        }
    }
}
