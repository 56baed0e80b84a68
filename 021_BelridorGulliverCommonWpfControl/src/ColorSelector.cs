/*
 * Holds the shared palette of horizontal two-colour gradient brushes that chart slices are painted
 * with. The single instance is created on first access to Instance and starts with eleven built-in
 * gradients. SetColors replaces all of them with start/end colour pairs supplied by the caller.
 * Callers read brushes by position through GetBrush or through the BrushCollection view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ColorSelector
    {
        private List<Brush> brushes;
        private static ColorSelector instance;
        private IBelridorI18NReaderInstance stringManager;

        private ColorSelector()
        {
            this.stringManager = BelridorI18NReader.GetReader().GetInstance();
            this.brushes = new List<Brush>();
            this.SetDefaultBrushes();
        }

        /// <summary>
        /// Creates the one shared instance on first read, and every later read returns that same
        /// object, so changes made through SetColors reach all callers.
        /// </summary>
        public static ColorSelector Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ColorSelector();
                }

                return instance;
            }
        }

        /// <summary>
        /// Returns a read-only view over the live list rather than a snapshot, so a later SetColors
        /// call changes what an existing view shows.
        /// </summary>
        public ReadOnlyCollection<Brush> BrushCollection
        {
            get
            {
                return this.brushes.AsReadOnly();
            }
        }

        /// <summary>
        /// Indexes the list directly with no wrap-around; index must be between 0 and the brush
        /// count minus one, or the list indexer throws.
        /// </summary>
        public Brush GetBrush(int index)
        {
            return this.brushes[index];
        }

        /// <summary>
        /// Pairs the two lists by position, so start[i] and end[i] form brush i. The count check
        /// runs before Clear, so a mismatch throws and leaves the current palette as it was. Two
        /// empty lists leave the palette empty.
        /// </summary>
        public void SetColors(List<Color> gradientStartColorList, List<Color> gradientEndColorList)
        {
            if (gradientEndColorList.Count != gradientStartColorList.Count)
            {
                throw new BelridorException(I18NStringKey.GradientColorListCountMismatch);
            }

            this.brushes.Clear();

            for (int i = 0; i < gradientEndColorList.Count; i++)
            {
                this.brushes.Add(this.GetGradientBrush(gradientStartColorList[i], gradientEndColorList[i]));
            }
        }

        /// <summary>
        /// Each entry is a start and end colour in the #RRGGBB form that Utility.HexStringToColor
        /// parses.
        /// </summary>
        private void SetDefaultBrushes()
        {
            this.brushes.Clear();
            this.brushes.Add(this.GetGradientBrush("#D70005", "#FE7510")); // 1st loop: RED (From Aesthetics excel)
            this.brushes.Add(this.GetGradientBrush("#6CA224", "#94F411")); // GREEN
            this.brushes.Add(this.GetGradientBrush("#076CB0", "#35C8FF")); // BLUE
            this.brushes.Add(this.GetGradientBrush("#FC7A0A", "#FFD042")); // ORANGE
            this.brushes.Add(this.GetGradientBrush("#E6BE02", "#FFFF51")); // YELLOW
            this.brushes.Add(this.GetGradientBrush("#800000", "#631D1D")); // 2nd loop: BLACK RED
            this.brushes.Add(this.GetGradientBrush("#002600", "#24621E")); // BLACK GREEN
            this.brushes.Add(this.GetGradientBrush("#063FFF", "#4E64C8")); // BLACK BLUE
            this.brushes.Add(this.GetGradientBrush("#8F06FF", "#8942B4")); // BLACK VIOLET
            this.brushes.Add(this.GetGradientBrush("#FF06DA", "#C243C2")); // BLACK PINK
            this.brushes.Add(this.GetGradientBrush("#8080FF", "#A7A7D8")); // BLACK PURPLE
        }

        private Brush GetGradientBrush(string hexGradientStartColorString, string hexGradientEndColorString)
        {
            Color gradientStartColor = Utility.HexStringToColor(hexGradientStartColorString);
            Color gradientEndColor = Utility.HexStringToColor(hexGradientEndColorString);

            return this.GetGradientBrush(gradientStartColor, gradientEndColor);
        }

        /// <summary>
        /// StartPoint (0,0) and EndPoint (1,0) are relative to the painted element's bounds, so the
        /// gradient runs left to right across the full width of whatever it fills.
        /// </summary>
        private Brush GetGradientBrush(Color gradientStartColor, Color gradientEndColor)
        {
            // Creating a gradient brush starting with one color and ending with another
            return new LinearGradientBrush
            { 
                StartPoint = new System.Windows.Point(0, 0), 
                EndPoint = new System.Windows.Point(1, 0),
                GradientStops = 
                {
                    new GradientStop(gradientStartColor, 0), 
                    new GradientStop(gradientEndColor, 1),
                } 
            };
        }
    }
}
