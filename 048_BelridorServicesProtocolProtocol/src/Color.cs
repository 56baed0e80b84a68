/*
 * Models a colour as an optional RGBColor whose three nullable channels are checked against 0–255
 * when set through their properties. Each value has a plain property that XmlSerializer reads and
 * a Specified flag that tells XmlSerializer whether to write it. It also has a ForJsonSerializer
 * twin that returns null for missing data, so the DataContract serializer, with EmitDefaultValue
 * false, leaves it out. HasData and Clone apply the same test for whether a value is present. Two
 * extension methods turn a Color into an rgb text string or a packed ARGB integer.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// A class defining a color object. Currently only RGB is supported, but other color spaces (e.g. CIE) can be
    /// added.
    /// 
    /// Data Elements:
    ///   RGBColor - RGBColor Element
    /// </summary>
    [XmlTypeAttribute]
    [DataContract]
    public class Color : ProtocolDataContractBase
    {
        /// <summary>
        /// The only state; null means no colour has been given.
        /// </summary>
        private RGBColor rgbColor;

        /// <summary>
        /// Default ctor required for serialization
        /// </summary>
        public Color()
        {
        }

        /// <summary>
        /// Constructor for the Color class.
        /// </summary>
        /// <param name="rgbColor">RGB value</param>
        public Color(RGBColor rgbColor)
        {
            this.rgbColor = rgbColor;
        }

        /// <summary>
        /// data element
        /// </summary>
        [XmlElement]
        public RGBColor RGBColor
        {
            get
            {
                return this.rgbColor;
            }
            set
            {
                this.rgbColor = value;
            }
        }

        [XmlIgnore]
        public bool RGBColorSpecified
        {
            get
            {
                // A colour counts as present only if the RGBColor exists and at least one channel
                // is set, so an RGBColor with all three channels null is left out of the XML.
                return this.RGBColor != null && this.RGBColor.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "RGBColor", EmitDefaultValue = false)]
        public RGBColor RGBColorForJsonSerializer
        {
            get
            {
                // Returns null when nothing is specified, so the JSON output omits the element
                // instead of writing an empty object.
                return this.RGBColorSpecified ? this.RGBColor : null;
            }

            set
            {
                this.RGBColor = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return this.RGBColorSpecified;
            }
        }

        public override object Clone()
        {
            // Clones the RGBColor as well, so changing channels on the copy never touches the
            // original.
            return new Color(this.RGBColor == null ? null : (RGBColor)this.RGBColor.Clone());
        }
    }

    public static class ColorExtensionMethods
    {
        public static string ConvertRGBColorToRGBString(this Color color)
        {
            string rgbString = string.Empty;

            // A null colour, or one without any channel, gives the empty string.
            if (color != null && color.RGBColorSpecified)
            {
                // Missing channels print as 0; for example Red 255, Green null and Blue 10 give
                // "rgb(255, 0, 10)".
                rgbString = "rgb(" + (!color.RGBColor.Red.HasValue ? "0" : color.RGBColor.Red.Value.ToString()) + ", "
                    + (!color.RGBColor.Green.HasValue ? "0" : color.RGBColor.Green.Value.ToString()) + ", "
                    + (!color.RGBColor.Blue.HasValue ? "0" : color.RGBColor.Blue.Value.ToString()) + ")";
            }

            return rgbString;
        }

        public static int ToInt32(this Color color)
        {
            // All three channels must hold values, since .Value on an empty one throws. The
            // three-argument FromArgb sets alpha to 255, so ToArgb packs 0xFFRRGGBB: Red 255,
            // Green 0, Blue 10 gives 0xFFFF000A, which as a signed int is -65526.
            System.Drawing.Color fullColor = System.Drawing.Color.FromArgb(color.RGBColor.Red.Value, color.RGBColor.Green.Value, color.RGBColor.Blue.Value);
            return fullColor.ToArgb();
        }
    }

    /// <summary>
    /// 
    /// Members: Blue, Green, Red
    /// 
    /// </summary>
    [XmlTypeAttribute]
    [DataContract]
    public class RGBColor : ProtocolDataContractBase
    {
        /// <summary>
        /// Inclusive bounds checked by ValidateColor.
        /// </summary>
        private const int MaxColorValue = 255;
        private const int MinColorValue = 0;

        private int? red;
        private int? green;
        private int? blue;

        public RGBColor()
        {
        }

        /// <summary>
        /// Stores the channels directly without ValidateColor, so any int or null given here is
        /// kept as is.
        /// </summary>
        public RGBColor(int? red, int? green, int? blue)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
        }

        private static void ValidateColor(int? color)
        {
            // Null is accepted and means the channel is not specified; any value a property setter
            // stores lies from 0 to 255; for example 256 or -1 throws ArgumentOutOfRangeException.
            if (color.HasValue && (color.Value < MinColorValue || color.Value > MaxColorValue))
            {
                throw new ArgumentOutOfRangeException("Color value is not within range");
            }
        }

        /// <summary>
        /// A data element corresponding to Blue element. Integer 0-255
        /// </summary>
        [XmlElement]
        public int? Blue
        {
            get
            {
                return this.blue;
            }
            set
            {
                ValidateColor(value);
                this.blue = value;
            }
        }

        [XmlIgnore]
        public bool BlueSpecified
        {
            get
            {
                return this.Blue.HasValue;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Blue", EmitDefaultValue=false)]
        public int? BlueForJsonSerializer
        {
            get
            {
                // Null when the channel is missing, so the DataContract serializer omits Blue;
                // Green and Red follow the same pattern.
                return this.BlueSpecified ? new int?(this.Blue.Value) : null;
            }

            set
            {
                this.Blue = value;
            }
        }

        /// <summary>
        /// A data element corresponding to the Green element. Integer 0-255
        /// </summary>
        [XmlElement]
        public int? Green
        {
            get
            {
                return this.green;
            }
            set
            {
                ValidateColor(value);
                this.green = value;
            }
        }

        [XmlIgnore]
        public bool GreenSpecified
        {
            get
            {
                return this.Green.HasValue;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Green", EmitDefaultValue = false)]
        public int? GreenForJsonSerializer
        {
            get
            {
                return this.GreenSpecified ? new int?(this.Green.Value) : null;
            }

            set
            {
                this.Green = value;
            }
        }

        /// <summary>
        /// A data element corresponding to the Red element. Integer 0-255
        /// </summary>
        [XmlElement]
        public int? Red
        {
            get
            {
                return this.red;
            }
            set
            {
                ValidateColor(value);
                this.red = value;
            }
        }

        [XmlIgnore]
        public bool RedSpecified
        {
            get
            {
                return this.Red.HasValue;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Red", EmitDefaultValue = false)]
        public int? RedForJsonSerializer
        {
            get
            {
                return this.RedSpecified ? new int?(this.Red.Value) : null;
            }

            set
            {
                this.Red = value;
            }
        }

        public override bool HasData
        {
            get
            {
                // One set channel is enough for the colour to count as data.
                return this.Red.HasValue || this.Green.HasValue || this.Blue.HasValue;
            }
        }

        public override object Clone()
        {
            // Channel values are copied through the constructor, so the copy keeps them without
            // revalidation.
            return new RGBColor(this.Red,
                                this.Green,
                                this.Blue);
        }
    }
}
