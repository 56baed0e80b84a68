/*
 * A control station list box that always shows exactly one SingleDeviceControlStation as its only
 * item. Code can build it from model and colour information through the constructors. Markup can
 * instead use the parameterless constructor and set ModelInfo. The constructors also take colours
 * from the selection and choose the list box style through SingleGangFaceplateSystemConverter.
 * Setting ModelInfo only replaces the item, with no colour information, and leaves the style and
 * brushes as they were.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    public class SingleDeviceRealisticControlStationListBox : RealisticControlStationListBox
    {
        public static readonly DependencyProperty ModelInfoProperty = DependencyProperty.Register("ModelInfo", typeof(ModelInfo), typeof(SingleDeviceRealisticControlStationListBox), new PropertyMetadata(null, ModelInfoPropertyChanged));

        public SingleDeviceRealisticControlStationListBox()
        {
        }

        /// <summary>
        /// Finish, engraving text colour and faceplate colour come from the model's faceplate
        /// system, given the chosen colour. The brushes are parsed from their hex strings. This
        /// path needs ControlStationDeviceInfo and its FaceplateSystemInfo whenever colorInfo is
        /// not null, and only this path also sets the finish and engraving colour.
        /// </summary>
        public SingleDeviceRealisticControlStationListBox(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            this.BorderThickness = new Thickness(0);
            var singleDeviceControlStation = new SingleDeviceControlStation(modelInfo, colorInfo);

            if (colorInfo is not null)
            {
                var converter = new System.Windows.Media.BrushConverter();
                this.Finish = modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetColorFinish(colorInfo);
                this.EngravingTextColor = (Brush)converter.ConvertFromString(modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonEngravingTextColor(colorInfo).HexColorValue);
                this.FaceplateColor = (Brush)converter.ConvertFromString(modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetDeviceColor(colorInfo).HexColorValue);
            }

            IList<SingleDeviceControlStation> lstSources = new List<SingleDeviceControlStation>();
            lstSources.Add(singleDeviceControlStation);
            this.ItemsSource = lstSources;

            this.SetStyleForListBox(singleDeviceControlStation);
        }

        public SingleDeviceRealisticControlStationListBox(ModelInfo modelInfo, ColorInfo colorInfo, PowerPanelModelSolution powerPanelModelSolution)
        {
            this.SetProperty(new SingleDeviceControlStation(modelInfo, colorInfo, powerPanelModelSolution));
        }

        public SingleDeviceRealisticControlStationListBox(ModelInfo modelInfo, ColorInfo colorInfo, PowerPanelModelSolution powerPanelModelSolution, DomainDeviceBase device)
        {
            this.SetProperty(new SingleDeviceControlStation(modelInfo, colorInfo, powerPanelModelSolution, device));
        }

        public ModelInfo ModelInfo
        {
            get => (ModelInfo)this.GetValue(ModelInfoProperty);
            set => this.SetValue(ModelInfoProperty, value);
        }

        /// <summary>
        /// Runs whenever ModelInfo changes. A null new value leaves the current item in place.
        /// </summary>
        private static void ModelInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SingleDeviceRealisticControlStationListBox singleDeviceRealisticControlStationListBox)
            {
                if (e.NewValue is ModelInfo modelInfo)
                {
                    singleDeviceRealisticControlStationListBox.BorderThickness = new Thickness(0);
                    SetItemsSource(new SingleDeviceControlStation(modelInfo, null), singleDeviceRealisticControlStationListBox);
                }
            }
        }

        /// <summary>
        /// Used by the power panel constructors. Here the faceplate brush is parsed straight from
        /// the colour's own hex value, not looked up through the faceplate system. It is set only
        /// when the colour, its hex value and the model's control station info are all present.
        /// </summary>
        private void SetProperty(SingleDeviceControlStation singleDeviceControlStation)
        {
            if (singleDeviceControlStation.ColorInfo is not null && singleDeviceControlStation.ModelInfo.ControlStationDeviceInfo is not null && singleDeviceControlStation.ColorInfo.HexColorValue is not null)
            {
                this.FaceplateColor = new System.Windows.Media.BrushConverter().ConvertFromString(singleDeviceControlStation.ColorInfo.HexColorValue) as Brush;
            }

            SetItemsSource(singleDeviceControlStation, this);
            this.SetStyleForListBox(singleDeviceControlStation);
        }

        /// <summary>
        /// The converter receives this list box and the item, and its result replaces the list
        /// box's Style. A null result clears any style set earlier.
        /// </summary>
        private void SetStyleForListBox(SingleDeviceControlStation singleDeviceControlStation)
        {
            PanelConverter converter = new SingleGangFaceplateSystemConverter();
            var parameters = new object[] { this, singleDeviceControlStation };
            this.Style = (Style)converter.Convert(parameters, typeof(ItemsPanelTemplate), null, null);
        }

        /// <summary>
        /// Wraps the station in a new one-element list, so each call replaces the previous item
        /// rather than adding to it.
        /// </summary>
        private static void SetItemsSource(SingleDeviceControlStation singleDeviceControlStation, RealisticControlStationListBox realisticListBox)
        {
            IList<SingleDeviceControlStation> lstSources = new List<SingleDeviceControlStation>();
            lstSources.Add(singleDeviceControlStation);
            realisticListBox.ItemsSource = lstSources;
        }
    }
}
