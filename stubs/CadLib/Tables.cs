/*
 * Stand-in for CadLib (not served), continued: the named table objects of a model (blocks, layers,
 * line types, text styles, viewports) and the table styles, written from 058's callers.
 */
using WW.Cad.Model.Entities;
using WW.Math;

namespace WW.Cad.Model.Tables
{
    /// <summary>A named group of entities drawn wherever an insert refers to it.</summary>
    public class DxfBlock : INamedObject, IGraphCloneable
    {
        public DxfBlock(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>The model whose blocks hold this one.</summary>
        public DxfModel Model { get; internal set; }

        public Point3D BasePoint { get; set; }

        public DxfLayer Layer { get; set; }

        public DxfEntityCollection Entities { get; } = new();

        /// <summary>The attribute definitions among the block's entities.</summary>
        public IEnumerable<DxfAttributeDefinition> AttributeDefinitions => Entities.OfType<DxfAttributeDefinition>();

        public IGraphCloneable Clone(CloneContext cloneContext)
        {
            if (cloneContext?.GetExisting(this) is { } done)
            {
                return done;
            }
            DxfBlock clone = new(Name) { BasePoint = BasePoint, Layer = cloneContext?.ResolveLayer(Layer) ?? Layer };
            cloneContext?.Register(this, clone);
            foreach (DxfEntity entity in Entities)
            {
                clone.Entities.Add((DxfEntity)entity.Clone(cloneContext));
            }
            return clone;
        }

        public override string ToString() => Name;
    }

    public class DxfLayer : INamedObject, IGraphCloneable
    {
        public DxfLayer(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public Color Color { get; set; } = Colors.White;

        public bool Enabled { get; set; } = true;

        public Transparency Transparency { get; set; } = Transparency.Create(255);

        public bool IsZeroLayer => Name == "0";

        public IGraphCloneable Clone(CloneContext cloneContext) => cloneContext?.ResolveLayer(this) ?? new DxfLayer(Name) { Color = Color, Enabled = Enabled };
    }

    /// <summary>A dash pattern: positive lengths are dashes, negative ones gaps, 0 a dot.</summary>
    public class DxfLineType : INamedObject
    {
        public DxfLineType(string name, params double[] elements)
        {
            Name = name;
            Elements = elements ?? Array.Empty<double>();
        }

        public string Name { get; set; }

        public double[] Elements { get; }

        public double PatternLength => Elements.Sum(System.Math.Abs);
    }

    /// <summary>A text style naming its font (a font name or a font file).</summary>
    public class DxfTextStyle : INamedObject
    {
        public DxfTextStyle(string name, string fontFilename)
        {
            Name = name;
            FontFilename = fontFilename;
        }

        public string Name { get; set; }

        public string FontFilename { get; set; }

        public double Height { get; set; }

        public double WidthFactor { get; set; } = 1;

        public System.Drawing.FontFamily FontFamily
        {
            get
            {
                string family = System.IO.Path.GetFileNameWithoutExtension(FontFilename ?? string.Empty);
                try
                {
                    return new System.Drawing.FontFamily(string.IsNullOrEmpty(family) ? "Arial" : family);
                }
                catch (ArgumentException)
                {
                    return System.Drawing.FontFamily.GenericSansSerif;
                }
            }
        }
    }

    /// <summary>A viewport: what part of the drawing a viewer first shows.</summary>
    public class DxfVPort : INamedObject
    {
        public DxfVPort(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public double Height { get; set; } = 1;

        public double AspectRatio { get; set; } = 1;

        public Point2D Center { get; set; }
    }
}

namespace WW.Cad.Model.Objects
{
    using WW.Cad.Model.Tables;

    /// <summary>The style of one kind of table cell (title, header, data).</summary>
    public class DxfTableCellStyle
    {
        public double HorizontalMargin { get; set; } = 0.06;

        public double VerticalMargin { get; set; } = 0.06;

        public double TextHeight { get; set; } = 0.18;

        public CellAlignment CellAlignment { get; set; } = CellAlignment.TopLeft;

        public DxfTextStyle TextStyle { get; set; }

        public BorderType BorderType { get; private set; } = BorderType.Single;

        public Color ContentColor { get; set; } = Colors.Default;

        public void SetAllBordersBorderType(BorderType borderType)
        {
            BorderType = borderType;
        }
    }

    /// <summary>The cell values that one cell sets over its style; a value left unset keeps the style's.</summary>
    public class DxfTableCellStyleOverrides
    {
        public double? HorizontalMargin { get; set; }

        public double? VerticalMargin { get; set; }

        public double? TextHeight { get; set; }

        public bool OverrideCellAlignment { get; set; }

        public CellAlignment? CellAlignment { get; set; }

        public Color? ContentColor { get; set; }

        public double BlockScale { get; set; } = 1;
    }

    public class DxfTableStyle : INamedObject
    {
        public DxfTableStyle(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public double HorizontalCellMargin { get; set; } = 0.06;

        public double VerticalCellMargin { get; set; } = 0.06;

        public DxfTableCellStyle TableCellStyle { get; } = new();

        public DxfTableCellStyle TitleCellStyle { get; } = new();

        public DxfTableCellStyle HeaderCellStyle { get; } = new();

        public DxfTableCellStyle DataCellStyle { get; } = new();
    }

    /// <summary>An image file that image entities show.</summary>
    public class DxfImageDef
    {
        public DxfImageDef(DxfModel model)
        {
            model?.Images.Add(this);
        }

        public string Filename { get; set; }

        public Size2D Size { get; set; }

        public Size2D DefaultPixelSize { get; set; }

        public bool ImageIsLoaded { get; set; }
    }
}
