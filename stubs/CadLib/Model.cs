/*
 * Stand-in for Wout Ware's CadLib (WW.Cad.*), which is not served, written from the members that
 * 058 (the one-line drawing library) calls. A DxfModel holds entities, blocks, layers, line types,
 * text styles, table styles, viewports and images as plain objects; entities are cloned between
 * models (blocks they reference are cloned along, or renamed when their name is taken), moved by a
 * matrix, and measured (BoundsCalculator). WW.Cad.IO's DxfWriter writes a model in DXF's text form
 * and DxfReader reads the blocks and entities of such a file back (IO.cs). Drawing on screen, on
 * paper or to PDF is a renderer, which is not rebuilt: Drawing.cs holds plain stand-ins for it.
 */
using System.Collections.ObjectModel;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Cad.Base;
using WW.Math;

namespace WW.Cad.Base
{
    /// <summary>What cloning does with a referenced object (a block) that the target model lacks.</summary>
    public enum ReferenceResolutionType
    {
        IgnoreMissing = 0,
        CloneMissing = 1,
        FailOnMissing = 2,
    }
}

namespace WW.Cad.Model
{
    public enum DxfVersion
    {
        Dxf12 = 12,
        Dxf14 = 14,
        Dxf15 = 15,
        Dxf18 = 18,
        Dxf21 = 21,
        Dxf24 = 24,
        Dxf27 = 27,
    }

    public enum DrawingUnits
    {
        Unitless = 0,
        Inches = 1,
        Millimeters = 4,
    }

    public enum LinearUnitFormat
    {
        Scientific = 1,
        Decimal = 2,
        Engineering = 3,
        Architectural = 4,
        Fractional = 5,
    }

    public enum AttachmentPoint
    {
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        MiddleLeft = 4,
        MiddleCenter = 5,
        MiddleRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9,
    }

    public enum CellAlignment
    {
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        MiddleLeft = 4,
        MiddleCenter = 5,
        MiddleRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9,
    }

    public enum BorderType
    {
        Single = 1,
        Double = 2,
    }

    /// <summary>A colour by index (ACI) or by RGB value; Default is "by layer".</summary>
    public struct Color
    {
        private Color(short index, int rgb, bool isRgb)
        {
            ColorIndex = index;
            Rgb = rgb;
            IsRgb = isRgb;
        }

        public short ColorIndex { get; }

        public int Rgb { get; }

        public bool IsRgb { get; }

        public static Color CreateFromRgb(byte r, byte g, byte b) => new(0, (r << 16) | (g << 8) | b, true);

        public static Color CreateFromColorIndex(short index) => new(index, 0, false);

        public override string ToString() => IsRgb ? $"#{Rgb:X6}" : $"ACI {ColorIndex}";

        public static explicit operator Color(System.Drawing.Color color) => CreateFromRgb(color.R, color.G, color.B);
    }

    public static class Colors
    {
        public static readonly Color Default = Color.CreateFromColorIndex(256);
        public static readonly Color White = Color.CreateFromColorIndex(7);
        public static readonly Color Gray = Color.CreateFromColorIndex(8);
    }

    /// <summary>An entity's colour: by layer unless set.</summary>
    public struct EntityColor
    {
        private EntityColor(Color color)
        {
            Value = color;
        }

        public Color Value { get; }

        public static readonly EntityColor ByLayer = new(Colors.Default);

        public static readonly EntityColor ByBlock = new(Color.CreateFromColorIndex(0));

        public static EntityColor CreateFromRgb(byte r, byte g, byte b) => new(Color.CreateFromRgb(r, g, b));

        public static EntityColor CreateFrom(WW.Drawing.ArgbColor color) => new(Color.CreateFromRgb(color.R, color.G, color.B));

        public static EntityColor CreateFrom(Color color) => new(color);
    }

    /// <summary>Transparency by alpha: 255 is opaque.</summary>
    public struct Transparency
    {
        public byte Alpha { get; private set; }

        public static Transparency Create(byte alpha) => new() { Alpha = alpha };
    }

    public class TransformConfig
    {
    }

    /// <summary>Something that has a name in a model's table.</summary>
    public interface INamedObject
    {
        string Name { get; }
    }

    /// <summary>The objects of one table of a model, found by name (case-insensitive, as DXF names are).</summary>
    public class DxfNamedObjectCollection<T> : Collection<T> where T : class, INamedObject
    {
        public T this[string name] => this.FirstOrDefault(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase));

        public bool Contains(string name) => this[name] != null;

        public IEnumerable<string> Keys => this.Select(item => item.Name).ToList();

        public bool TryGetValue(string name, out T value)
        {
            value = this[name];
            return value != null;
        }
    }

    /// <summary>A model's blocks; a block added here knows its model.</summary>
    public class DxfBlockCollection : DxfNamedObjectCollection<DxfBlock>
    {
        private readonly DxfModel model;

        internal DxfBlockCollection(DxfModel model)
        {
            this.model = model;
        }

        protected override void InsertItem(int index, DxfBlock item)
        {
            base.InsertItem(index, item);
            item.Model = model;
        }
    }

    public class DxfHeader
    {
        public Point2D LimitsMin { get; set; }

        public Point2D LimitsMax { get; set; } = new(12, 9);

        public DrawingUnits InsUnits { get; set; } = DrawingUnits.Unitless;

        public LinearUnitFormat LinearUnitFormat { get; set; } = LinearUnitFormat.Decimal;

        public DrawingUnits DrawingUnits { get; set; }
    }

    public class DxfModel : IDisposable
    {
        public DxfModel() : this(DxfVersion.Dxf21)
        {
        }

        public DxfModel(DxfVersion version)
        {
            Version = version;
        }

        /// <summary>A model set up as the template is: its version, header and tables (not its blocks or entities).</summary>
        public DxfModel(DxfModel template) : this(template.Version)
        {
            Header.InsUnits = template.Header.InsUnits;
            Header.LinearUnitFormat = template.Header.LinearUnitFormat;
            Header.LimitsMin = template.Header.LimitsMin;
            Header.LimitsMax = template.Header.LimitsMax;
            foreach (DxfLayer layer in template.Layers)
            {
                Layers.Add(new DxfLayer(layer.Name) { Color = layer.Color, Enabled = layer.Enabled, Transparency = layer.Transparency });
            }
            foreach (DxfLineType lineType in template.LineTypes)
            {
                LineTypes.Add(new DxfLineType(lineType.Name, lineType.Elements));
            }
            foreach (DxfTextStyle style in template.TextStyles)
            {
                TextStyles.Add(new DxfTextStyle(style.Name, style.FontFilename) { Height = style.Height, WidthFactor = style.WidthFactor });
            }
            foreach (DxfTableStyle style in template.TableStyles)
            {
                TableStyles.Add(style);
            }
        }

        public DxfVersion Version { get; set; }

        public DxfHeader Header { get; } = new();

        public DxfEntityCollection Entities { get; } = new();

        private DxfBlockCollection blocks;

        public DxfBlockCollection Blocks => blocks ??= new DxfBlockCollection(this);

        public DxfBlock GetBlockWithName(string name) => Blocks[name];

        public DxfNamedObjectCollection<DxfLayer> Layers { get; } = new();

        public DxfNamedObjectCollection<DxfLineType> LineTypes { get; } = new();

        public DxfNamedObjectCollection<DxfTextStyle> TextStyles { get; } = new();

        public DxfNamedObjectCollection<DxfTableStyle> TableStyles { get; } = new();

        public DxfNamedObjectCollection<DxfVPort> VPorts { get; } = new();

        public List<DxfImageDef> Images { get; } = new();

        public string Filename { get; set; }

        /// <summary>
        /// Makes the model consistent: every block, layer, line type and text style that an
        /// entity refers to is added to the model's tables when it is missing there.
        /// </summary>
        public void Repair(IList<string> messages)
        {
            foreach (DxfEntity entity in Entities.ToList())
            {
                RepairEntity(entity, messages);
            }
            foreach (DxfBlock block in Blocks.ToList())
            {
                foreach (DxfEntity entity in block.Entities.ToList())
                {
                    RepairEntity(entity, messages);
                }
            }
        }

        private void RepairEntity(DxfEntity entity, IList<string> messages)
        {
            if (entity.Layer != null && !Layers.Contains(entity.Layer))
            {
                if (Layers.Contains(entity.Layer.Name))
                {
                    entity.Layer = Layers[entity.Layer.Name];
                }
                else
                {
                    Layers.Add(entity.Layer);
                    messages?.Add($"Layer {entity.Layer.Name} added.");
                }
            }
            if (entity is DxfInsert insert && insert.Block != null && !Blocks.Contains(insert.Block))
            {
                Blocks.Add(insert.Block);
                messages?.Add($"Block {insert.Block.Name} added.");
                foreach (DxfEntity inner in insert.Block.Entities.ToList())
                {
                    RepairEntity(inner, messages);
                }
            }
            if (entity is DxfMText { Style: not null } text && !TextStyles.Contains(text.Style))
            {
                if (!TextStyles.Contains(text.Style.Name))
                {
                    TextStyles.Add(text.Style);
                }
            }
        }

        public void Dispose()
        {
            Entities.Clear();
            Blocks.Clear();
        }
    }

    /// <summary>
    /// Clones objects from one model into another. A block that an entity refers to is cloned
    /// into the target once (or taken from the target when the target already has one of that
    /// name, unless RenameClashingBlocks is set, in which case the clone is renamed).
    /// </summary>
    public class CloneContext
    {
        private readonly Dictionary<object, object> clones = new(ReferenceEqualityComparer.Instance);
        private readonly List<DxfBlock> blocksToAdd = new();

        public CloneContext(DxfModel sourceModel, DxfModel targetModel, ReferenceResolutionType referenceResolutionType)
        {
            SourceModel = sourceModel;
            TargetModel = targetModel;
            ReferenceResolutionType = referenceResolutionType;
        }

        public DxfModel SourceModel { get; }

        public DxfModel TargetModel { get; }

        public ReferenceResolutionType ReferenceResolutionType { get; }

        public bool RenameClashingBlocks { get; set; }

        public bool CloneExact { get; set; }

        internal T GetExisting<T>(T original) where T : class => original != null && clones.TryGetValue(original, out object clone) ? (T)clone : null;

        internal void Register(object original, object clone) => clones[original] = clone;

        /// <summary>The block an insert in the target refers to, for a block of the source.</summary>
        internal DxfBlock ResolveBlock(DxfBlock block)
        {
            if (block == null)
            {
                return null;
            }
            if (GetExisting(block) is { } done)
            {
                return done;
            }
            if (ReferenceEquals(SourceModel, TargetModel) && TargetModel.Blocks.Contains(block))
            {
                return block;
            }
            if (!RenameClashingBlocks && TargetModel.Blocks[block.Name] is { } existing)
            {
                Register(block, existing);
                return existing;
            }
            if (ReferenceResolutionType == ReferenceResolutionType.FailOnMissing)
            {
                throw new InvalidOperationException($"Block {block.Name} is missing in the target model.");
            }
            DxfBlock clone = (DxfBlock)block.Clone(this);
            if (TargetModel.Blocks.Contains(clone.Name))
            {
                int n = 1;
                while (TargetModel.Blocks.Contains($"{block.Name}_{n}"))
                {
                    n++;
                }
                clone.Name = $"{block.Name}_{n}";
            }
            blocksToAdd.Add(clone);
            if (ReferenceResolutionType == ReferenceResolutionType.CloneMissing)
            {
                TargetModel.Blocks.Add(clone);
            }
            return clone;
        }

        internal DxfLayer ResolveLayer(DxfLayer layer)
        {
            if (layer == null || TargetModel == null)
            {
                return layer;
            }
            DxfLayer existing = TargetModel.Layers[layer.Name];
            if (existing == null)
            {
                existing = new DxfLayer(layer.Name) { Color = layer.Color, Enabled = layer.Enabled };
                TargetModel.Layers.Add(existing);
            }
            return existing;
        }

        /// <summary>Adds the blocks cloned along to the target model, when they are not there yet.</summary>
        public void ResolveReferences()
        {
            foreach (DxfBlock block in blocksToAdd)
            {
                if (!TargetModel.Blocks.Contains(block))
                {
                    TargetModel.Blocks.Add(block);
                }
            }
            blocksToAdd.Clear();
        }
    }

    /// <summary>An object that can be copied into another model.</summary>
    public interface IGraphCloneable
    {
        IGraphCloneable Clone(CloneContext cloneContext);
    }

    /// <summary>Base of every drawable entity.</summary>
    public abstract class DxfEntity : IGraphCloneable
    {
        public DxfLayer Layer { get; set; }

        public EntityColor Color { get; set; } = EntityColor.ByLayer;

        public Transparency Transparency { get; set; } = Transparency.Create(255);

        public DxfLineType LineType { get; set; }

        public bool Visible { get; set; } = true;

        /// <summary>The DXF name of the entity (LINE, INSERT, ...).</summary>
        public abstract string EntityType { get; }

        public IGraphCloneable Clone(CloneContext cloneContext)
        {
            DxfEntity clone = (DxfEntity)MemberwiseClone();
            clone.Layer = cloneContext?.ResolveLayer(Layer) ?? Layer;
            clone.CopyDeep(this, cloneContext);
            return clone;
        }

        /// <summary>Copies what a memberwise copy shares (lists, referenced blocks).</summary>
        protected virtual void CopyDeep(DxfEntity original, CloneContext cloneContext)
        {
        }

        /// <summary>Moves, scales or rotates the entity in place.</summary>
        public abstract void TransformMe(TransformConfig config, Matrix4D matrix);

        /// <summary>Adds the entity's extents, seen through the transform, to the bounds.</summary>
        internal abstract void AddBounds(Bounds3D bounds, Matrix4D transform);
    }

    public class DxfEntityCollection : List<DxfEntity>
    {
    }

    public static class DxfUtil
    {
        /// <summary>
        /// The transform that maps the box from corner1 to corner2 into the box from target1 to
        /// target2, keeping its proportions (the smaller of the two scales), and puts center at
        /// targetCenter. A target box whose Y runs downward flips Y.
        /// </summary>
        public static Matrix4D GetScaleTransform(Point3D corner1, Point3D corner2, Point3D center, Point3D target1, Point3D target2, Point3D targetCenter)
        {
            double sourceWidth = System.Math.Abs(corner2.X - corner1.X);
            double sourceHeight = System.Math.Abs(corner2.Y - corner1.Y);
            double targetWidth = target2.X - target1.X;
            double targetHeight = target2.Y - target1.Y;
            double scaleX = sourceWidth == 0 ? double.PositiveInfinity : System.Math.Abs(targetWidth) / sourceWidth;
            double scaleY = sourceHeight == 0 ? double.PositiveInfinity : System.Math.Abs(targetHeight) / sourceHeight;
            double scale = System.Math.Min(scaleX, scaleY);
            if (double.IsInfinity(scale))
            {
                scale = 1;
            }
            double signX = targetWidth < 0 ? -1 : 1;
            double signY = targetHeight < 0 ? -1 : 1;
            return Transformation4D.Translation(targetCenter.X, targetCenter.Y, targetCenter.Z)
                * Transformation4D.Scaling(signX * scale, signY * scale, scale)
                * Transformation4D.Translation(-center.X, -center.Y, -center.Z);
        }
    }
}
