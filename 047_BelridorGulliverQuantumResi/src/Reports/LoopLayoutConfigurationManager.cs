/*
 * Holds fixed styling for the loop layout report: font size, family and weight for title block,
 * legend, letter and EDU text, plus width and height for single- and double-letter octagon
 * markers. All values are built once in the static constructor and exposed read-only through
 * instance properties. The octagon sizes are derived from the floor plan shape configuration's
 * legend octagon dimensions as read at that moment. Both structs are immutable value carriers, so
 * callers get copies they cannot change.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Immutable font setting; a default instance has size 0 and a null family, so values should
    /// come through the constructor.
    /// </summary>
    public struct FontConfiguration
    {
        private readonly double fontSize;
        private readonly FontFamily fontFamily;
        private readonly FontWeight fontWeight;

        public FontConfiguration(double fontSize, FontFamily fontFamily, FontWeight fontWeight)
        {
            this.fontSize = fontSize;
            this.fontFamily = fontFamily;
            this.fontWeight = fontWeight;
        }

        public double FontSize
        {
            get { return this.fontSize; }
        }

        public FontFamily FontFamily
        {
            get { return this.fontFamily; }
        }

        public FontWeight FontWeight
        {
            get { return this.fontWeight; }
        }
    }

    /// <summary>
    /// Immutable outer width and height of an octagon marker, in the same units as the shape
    /// dimensions it is computed from.
    /// </summary>
    public struct LoopOctagonConfiguration
    {
        private readonly double width;
        private readonly double height;

        public double Width
        {
            get { return this.width; }
        }
        
        public double Height
        {
            get { return this.height; }
        }

        public LoopOctagonConfiguration(double width, double height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// The properties are instance members but return static values, so every caller sees the same
    /// settings.
    /// </summary>
    public class LoopLayoutConfigurationManager : Singleton<LoopLayoutConfigurationManager>
    {
        private static readonly FontConfiguration titleBlockHeadingConfiguration;
        private static readonly FontConfiguration titleBlockGeneralNotesHeadingConfiguration;
        private static readonly FontConfiguration titleBlockGeneralNotesTextConfiguration;
        private static readonly FontConfiguration titleBlockInfoLabelConfiguration;
        private static readonly FontConfiguration titleBlockInfoTextConfiguration;
        private static readonly FontConfiguration letterTextConfiguration;
        private static readonly FontConfiguration legendHeadingTextConfiguration;
        private static readonly FontConfiguration legendTextConfiguration;
        private static readonly FontConfiguration eDUTextConfiguration;
        /// <summary>
        /// Not readonly like the font fields, but only the static constructor assigns them.
        /// </summary>
        private static LoopOctagonConfiguration singleLetterOctagonConfiguration;
        private static LoopOctagonConfiguration doubleLetterOctagonConfiguration;
        /// <summary>
        /// Runs once, before the type is first used, so the octagon sizes capture the floor plan
        /// shape configuration at that time and do not follow later changes to it.
        /// </summary>
        static LoopLayoutConfigurationManager()
        {
            titleBlockHeadingConfiguration = new FontConfiguration(20, new FontFamily("Segoe UI"), FontWeights.Bold);
            titleBlockGeneralNotesHeadingConfiguration = new FontConfiguration(16, new FontFamily("Segoe UI"), FontWeights.Bold);
            titleBlockGeneralNotesTextConfiguration = new FontConfiguration(12, new FontFamily("Segoe UI"), FontWeights.Normal);
            titleBlockInfoLabelConfiguration = new FontConfiguration(12, new FontFamily("Segoe UI"), FontWeights.Bold);
            titleBlockInfoTextConfiguration = new FontConfiguration(12, new FontFamily("Segoe UI"), FontWeights.Normal);
            letterTextConfiguration = new FontConfiguration(10, new FontFamily("Arial"), FontWeights.Normal);
            legendHeadingTextConfiguration = new FontConfiguration(16, new FontFamily("Arial"), FontWeights.Bold);
            legendTextConfiguration = new FontConfiguration(12, new FontFamily("Arial"), FontWeights.Normal);
            eDUTextConfiguration = new FontConfiguration(11, new FontFamily("Segoe UI"), FontWeights.Normal);

            FixtureShapeConfiguration loopNameOnFixtureConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance.LoopNameOnFixtureConfiguration;

            // Width adds √2 times the legend height to the legend width, and height scales the
            // legend height by √2 + 1; for example height 4 and width 2 give about 5.657 + 2 =
            // 7.657 wide and 2.414 × 4 ≈ 9.657 high.
            singleLetterOctagonConfiguration = new LoopOctagonConfiguration(
                width: Math.Sqrt(2) * loopNameOnFixtureConfiguration.ShapeDimension.SingleLetterLegendOctagonHeight + loopNameOnFixtureConfiguration.ShapeDimension.SingleLetterLegendOctagonWidth,
                height: (Math.Sqrt(2) + 1) * loopNameOnFixtureConfiguration.ShapeDimension.SingleLetterLegendOctagonHeight);

            // Same formula applied to the double-letter legend dimensions, so the two markers
            // differ only by those inputs.
            doubleLetterOctagonConfiguration = new LoopOctagonConfiguration(
                 width: Math.Sqrt(2) * loopNameOnFixtureConfiguration.ShapeDimension.DoubleLetterLegendOctagonHeight + loopNameOnFixtureConfiguration.ShapeDimension.DoubleLetterLegendOctagonWidth,
                 height: (Math.Sqrt(2) + 1) * loopNameOnFixtureConfiguration.ShapeDimension.DoubleLetterLegendOctagonHeight);
        }

        /// <summary>
        /// The private constructor stops outside code from creating further instances.
        /// </summary>
        private LoopLayoutConfigurationManager()
        {
        }

        public FontConfiguration TitleBlockHeadingConfiguration
        {
            get { return titleBlockHeadingConfiguration; }
        }

        public FontConfiguration TitleBlockGeneralNotesHeadingConfiguration
        {
            get { return titleBlockGeneralNotesHeadingConfiguration; }
        }

        public FontConfiguration TitleBlockGeneralNotesTextConfiguration
        {
            get { return titleBlockGeneralNotesTextConfiguration; }
        }

        public FontConfiguration TitleBlockInfoLabelConfiguration
        {
            get { return titleBlockInfoLabelConfiguration; }
        }

        public FontConfiguration TitleBlockInfoTextConfiguration
        {
            get { return titleBlockInfoTextConfiguration; }
        }

        public FontConfiguration EDUTextConfiguration
        {
            get { return eDUTextConfiguration; }
        }

        public FontConfiguration LetterTextConfiguration
        {
            get { return letterTextConfiguration; }
        }

        public FontConfiguration LegendHeadingFontConfiguration
        {
            get { return legendHeadingTextConfiguration; }
        }

        public FontConfiguration LegendTextFontConfiguration
        {
            get { return legendTextConfiguration; }
        }

        /// <summary>
        /// Returned by value, so callers receive a copy of the stored size.
        /// </summary>
        public LoopOctagonConfiguration SingleLetterOctagonConfiguration
        {
            get { return singleLetterOctagonConfiguration; }
        }

        public LoopOctagonConfiguration DoubleLetterOctagonConfiguration
        {
            get { return doubleLetterOctagonConfiguration; }
        }
    }
}
