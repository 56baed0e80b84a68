/*
 * Stand-in for CadLib (not served), continued: the entities 058 draws, as plain objects with their
 * geometry, how a matrix moves them and how far they reach (text is measured as 0.6 of its height
 * per character, lines of text 5/3 of the height apart, wrapped at the reference width when one is
 * set).
 */
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>
    /// Entities keep their geometry as plain properties: TransformMe rewrites it in place through a
    /// matrix, and AddBounds feeds points of the entity's extent, mapped through a caller's
    /// transform, into a Bounds3D. Lines, polylines, images and tables give corner or vertex
    /// points, circles give four points on the rim, and hatch edges give their ends or 33 points
    /// sampled along a curve. Text gives the four corners of its measured box, placed by the
    /// attachment point and rotation. An insert puts its block's entities through the caller's
    /// transform composed with BasicBlockInsertionTransform, then puts its attributes through the
    /// caller's transform alone.
    /// </summary>
    public class DxfLine : DxfEntity
    {
        public DxfLine(Point3D start, Point3D end)
        {
            Start = start;
            End = end;
        }

        public Point3D Start { get; set; }

        public Point3D End { get; set; }

        public override string EntityType => "LINE";

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            Start = matrix.Transform(Start);
            End = matrix.Transform(End);
        }

        internal override void AddBounds(Bounds3D bounds, Matrix4D transform)
        {
            bounds.Update(transform.Transform(Start));
            bounds.Update(transform.Transform(End));
        }
    }

    /// <summary>A polyline in the XY plane; Closed joins the last vertex to the first.</summary>
    public class DxfPolyline2D : DxfEntity
    {
        public DxfPolyline2D()
        {
        }

        public DxfPolyline2D(IEnumerable<Point2D> points)
        {
            foreach (Point2D point in points)
            {
                Vertices.Add(point);
            }
        }

        public DxfVertex2DCollection Vertices { get; private set; } = new();

        public bool Closed { get; set; }

        public double DefaultStartWidth { get; set; }

        public double DefaultEndWidth { get; set; }

        public override string EntityType => "LWPOLYLINE";

        protected override void CopyDeep(DxfEntity original, CloneContext cloneContext)
        {
            Vertices = new DxfVertex2DCollection();
            foreach (DxfVertex2D vertex in ((DxfPolyline2D)original).Vertices)
            {
                Vertices.Add(new DxfVertex2D(vertex.Position) { LineType = vertex.LineType });
            }
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            foreach (DxfVertex2D vertex in Vertices)
            {
                Point3D p = matrix.Transform(new Point3D(vertex.X, vertex.Y, 0));
                vertex.Position = new Point2D(p.X, p.Y);
            }
        }

        internal override void AddBounds(Bounds3D bounds, Matrix4D transform)
        {
            foreach (DxfVertex2D v in Vertices)
            {
                bounds.Update(transform.Transform(new Point3D(v.X, v.Y, 0)));
            }
        }
    }

    /// <summary>A vertex of a polyline, with the line type of the segment that starts at it.</summary>
    public class DxfVertex2D
    {
        public DxfVertex2D(Point2D position)
        {
            Position = position;
        }

        public Point2D Position { get; set; }

        public double X => Position.X;

        public double Y => Position.Y;

        public DxfLineType LineType { get; set; }
    }

    public class DxfVertex2DCollection : List<DxfVertex2D>
    {
        public void Add(Point2D point) => Add(new DxfVertex2D(point));

        public void AddRange(IEnumerable<Point2D> points)
        {
            foreach (Point2D point in points)
            {
                Add(point);
            }
        }
    }

    public class DxfCircle : DxfEntity
    {
        public Point3D Center { get; set; }

        public double Radius { get; set; }

        public override string EntityType => "CIRCLE";

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            Point3D edge = matrix.Transform(Center + new Vector3D(Radius, 0, 0));
            Center = matrix.Transform(Center);
            Radius = (edge - Center).X == 0 && (edge - Center).Y == 0 ? 0 : System.Math.Sqrt(System.Math.Pow((edge - Center).X, 2) + System.Math.Pow((edge - Center).Y, 2));
        }

        internal override void AddBounds(Bounds3D bounds, Matrix4D transform)
        {
            for (int i = 0; i < 4; i++)
            {
                double angle = i * System.Math.PI / 2;
                bounds.Update(transform.Transform(Center + new Vector3D(Radius * System.Math.Cos(angle), Radius * System.Math.Sin(angle), 0)));
            }
        }
    }

    /// <summary>A filled area bounded by one or more paths of line, arc and ellipse edges.</summary>
    public class DxfHatch : DxfEntity
    {
        public List<BoundaryPath> BoundaryPaths { get; private set; } = new();

        public override string EntityType => "HATCH";

        protected override void CopyDeep(DxfEntity original, CloneContext cloneContext)
        {
            BoundaryPaths = ((DxfHatch)original).BoundaryPaths.Select(path => path.Copy()).ToList();
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            foreach (BoundaryPath path in BoundaryPaths)
            {
                path.Edges = path.Edges.Select(edge => edge.Transformed(matrix)).ToList();
            }
        }

        internal override void AddBounds(Bounds3D bounds, Matrix4D transform)
        {
            foreach (BoundaryPath.Edge edge in BoundaryPaths.SelectMany(path => path.Edges))
            {
                foreach (Point2D p in edge.Points())
                {
                    bounds.Update(transform.Transform(new Point3D(p.X, p.Y, 0)));
                }
            }
        }

        public class BoundaryPath
        {
            public BoundaryPathType Type { get; set; }

            public List<Edge> Edges { get; internal set; } = new();

            internal BoundaryPath Copy() => new() { Type = Type, Edges = Edges.Select(edge => edge.Transformed(Matrix4D.Identity)).ToList() };

            public abstract class Edge
            {
                /// <summary>Points along the edge (its ends, and for curves enough points to measure it).</summary>
                internal abstract IEnumerable<Point2D> Points();

                internal abstract Edge Transformed(Matrix4D matrix);

                protected static Point2D Apply(Matrix4D matrix, Point2D p)
                {
                    Point3D q = matrix.Transform(new Point3D(p.X, p.Y, 0));
                    return new Point2D(q.X, q.Y);
                }
            }

            public class LineEdge : Edge
            {
                public LineEdge()
                {
                }

                public LineEdge(Point2D start, Point2D end)
                {
                    Start = start;
                    End = end;
                }

                public Point2D Start { get; set; }

                public Point2D End { get; set; }

                internal override IEnumerable<Point2D> Points() => new[] { Start, End };

                internal override Edge Transformed(Matrix4D matrix) => new LineEdge(Apply(matrix, Start), Apply(matrix, End));
            }

            /// <summary>An arc of a circle, angles in radians.</summary>
            public class ArcEdge : Edge
            {
                public Point2D Center { get; set; }

                public double Radius { get; set; }

                public double StartAngle { get; set; }

                public double EndAngle { get; set; }

                public bool CounterClockWise { get; set; } = true;

                internal override IEnumerable<Point2D> Points()
                {
                    double sweep = EndAngle - StartAngle;
                    for (int i = 0; i <= 32; i++)
                    {
                        double angle = StartAngle + sweep * i / 32 * (CounterClockWise ? 1 : -1);
                        yield return new Point2D(Center.X + Radius * System.Math.Cos(angle), Center.Y + Radius * System.Math.Sin(angle));
                    }
                }

                internal override Edge Transformed(Matrix4D matrix)
                {
                    Point2D center = Apply(matrix, Center);
                    Point2D edge = Apply(matrix, new Point2D(Center.X + Radius, Center.Y));
                    return new ArcEdge { Center = center, Radius = (edge - center).GetLength(), StartAngle = StartAngle, EndAngle = EndAngle, CounterClockWise = CounterClockWise };
                }
            }

            /// <summary>An arc of an ellipse: the major axis from the centre, the minor axis as a ratio of it.</summary>
            public class EllipseEdge : Edge
            {
                public Point2D Center { get; set; }

                public Vector2D MajorAxisEndPoint { get; set; }

                public double MinorToMajorRatio { get; set; } = 1;

                public double StartAngle { get; set; }

                public double EndAngle { get; set; } = 2 * System.Math.PI;

                public bool CounterClockWise { get; set; } = true;

                internal override IEnumerable<Point2D> Points()
                {
                    Vector2D major = MajorAxisEndPoint;
                    Vector2D minor = new(-major.Y * MinorToMajorRatio, major.X * MinorToMajorRatio);
                    double sweep = EndAngle - StartAngle;
                    for (int i = 0; i <= 32; i++)
                    {
                        double angle = StartAngle + sweep * i / 32 * (CounterClockWise ? 1 : -1);
                        yield return new Point2D(Center.X + major.X * System.Math.Cos(angle) + minor.X * System.Math.Sin(angle),
                                                 Center.Y + major.Y * System.Math.Cos(angle) + minor.Y * System.Math.Sin(angle));
                    }
                }

                internal override Edge Transformed(Matrix4D matrix)
                {
                    Point2D center = Apply(matrix, Center);
                    Point2D end = Apply(matrix, Center + MajorAxisEndPoint);
                    return new EllipseEdge { Center = center, MajorAxisEndPoint = end - center, MinorToMajorRatio = MinorToMajorRatio, StartAngle = StartAngle, EndAngle = EndAngle, CounterClockWise = CounterClockWise };
                }
            }
        }
    }

    public enum BoundaryPathType
    {
        Default = 0,
    }

    /// <summary>Text measured as DxfMText measures it.</summary>
    internal static class TextMetrics
    {
        internal const double CharacterWidth = 0.6;
        internal const double LineSpacing = 5.0 / 3.0;

        internal static IList<string> Lines(string text, double height, double width)
        {
            List<string> lines = new();
            foreach (string paragraph in (text ?? string.Empty).Replace("\\P", "\n").Split('\n'))
            {
                if (double.IsNaN(width) || width <= 0)
                {
                    lines.Add(paragraph);
                    continue;
                }
                string line = string.Empty;
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && candidate.Length * CharacterWidth * height > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>Adds the corners of a text box placed at point by its attachment point.</summary>
        internal static void AddBox(Bounds3D bounds, Matrix4D transform, Point3D point, double width, double height, AttachmentPoint attachment, double rotation)
        {
            int column = ((int)attachment - 1) % 3;
            int row = ((int)attachment - 1) / 3;
            double left = -width * column / 2.0;
            double top = height * row / 2.0;
            Matrix4D place = transform * Transformation4D.Translation(point.X, point.Y, point.Z) * Transformation4D.RotateZ(rotation);
            foreach ((double x, double y) in new[] { (left, top), (left + width, top), (left, top - height), (left + width, top - height) })
            {
                bounds.Update(place.Transform(new Point3D(x, y, 0)));
            }
        }
    }

    /// <summary>Multi-line text; "\P" starts a new paragraph.</summary>
    public class DxfMText : DxfEntity
    {
        public DxfMText()
        {
        }

        public DxfMText(string text, Point3D insertionPoint)
        {
            Text = text;
            InsertionPoint = insertionPoint;
        }

        public DxfMText(string text, Point3D insertionPoint, double height) : this(text, insertionPoint)
        {
            Height = height;
        }

        public string Text { get; set; }

        public Point3D InsertionPoint { get; set; }

        public double Height { get; set; } = 0.2;

        /// <summary>The width text wraps at; 0 for none.</summary>
        public double ReferenceRectangleWidth { get; set; }

        public AttachmentPoint AttachmentPoint { get; set; } = AttachmentPoint.TopLeft;

        /// <summary>Rotation in radians.</summary>
        public double Rotation { get; set; }

        public DxfTextStyle Style { get; set; }

        public override string EntityType => "MTEXT";

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            Point3D top = matrix.Transform(InsertionPoint + new Vector3D(0, Height, 0));
            InsertionPoint = matrix.Transform(InsertionPoint);
            Height = System.Math.Abs((top - InsertionPoint).Y) > 0 ? System.Math.Sqrt(System.Math.Pow((top - InsertionPoint).X, 2) + System.Math.Pow((top - InsertionPoint).Y, 2)) : Height;
        }

        internal override void AddBounds(Bounds3D bounds, Matrix4D transform)
        {
            IList<string> lines = TextMetrics.Lines(Text, Height, ReferenceRectangleWidth);
            double width = lines.Max(line => line.Length) * TextMetrics.CharacterWidth * Height;
            double height = Height + (lines.Count - 1) * Height * TextMetrics.LineSpacing;
            TextMetrics.AddBox(bounds, transform, InsertionPoint, width, height, AttachmentPoint, Rotation);
        }
    }

    /// <summary>One line of text, placed by its first alignment point (its lower left corner).</summary>
    public class DxfText : DxfEntity
    {
        public DxfText()
        {
        }

        public DxfText(string text, Point3D alignmentPoint1, double height)
        {
            Text = text;
            AlignmentPoint1 = alignmentPoint1;
            Height = height;
        }

        public string Text { get; set; }

        public Point3D AlignmentPoint1 { get; set; }

        public Point3D? AlignmentPoint2 { get; set; }

        public double Height { get; set; } = 0.2;

        /// <summary>Rotation in radians.</summary>
        public double Rotation { get; set; }

        public DxfTextStyle Style { get; set; }

        public override string EntityType => "TEXT";

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            AlignmentPoint1 = matrix.Transform(AlignmentPoint1);
            if (AlignmentPoint2.HasValue)
            {
                AlignmentPoint2 = matrix.Transform(AlignmentPoint2.Value);
            }
        }

        internal override void AddBounds(Bounds3D bounds, Matrix4D transform)
        {
            double width = (Text ?? string.Empty).Length * TextMetrics.CharacterWidth * Height;
            TextMetrics.AddBox(bounds, transform, AlignmentPoint1, width, Height, AttachmentPoint.BottomLeft, Rotation);
        }
    }

    /// <summary>A block's placeholder for a value that each insert of the block fills.</summary>
    public class DxfAttributeDefinition : DxfText
    {
        public DxfAttributeDefinition()
        {
        }

        public DxfAttributeDefinition(string tagString, Point3D alignmentPoint1, double height) : base(string.Empty, alignmentPoint1, height)
        {
            TagString = tagString;
        }

        public string TagString { get; set; }

        public string Prompt { get; set; }

        public override string EntityType => "ATTDEF";

        /// <summary>Definitions are templates: they are not drawn, so they take no room.</summary>
        internal override void AddBounds(Bounds3D bounds, Matrix4D transform)
        {
        }
    }

    /// <summary>The value an insert gives one attribute of its block.</summary>
    public class DxfAttribute : DxfText
    {
        public DxfAttribute()
        {
        }

        public DxfAttribute(DxfAttributeDefinition definition, string value) : this(definition)
        {
            Text = value;
        }

        public DxfAttribute(DxfAttributeDefinition definition)
        {
            TagString = definition.TagString;
            AlignmentPoint1 = definition.AlignmentPoint1;
            AlignmentPoint2 = definition.AlignmentPoint2;
            Height = definition.Height;
            Style = definition.Style;
            Layer = definition.Layer;
        }

        public string TagString { get; set; }

        public override string EntityType => "ATTRIB";
    }

    /// <summary>A block drawn at a point, scaled and rotated (in radians), with its attributes' values.</summary>
    public class DxfInsert : DxfEntity
    {
        public DxfInsert()
        {
        }

        public DxfInsert(DxfBlock block) : this(block, Point3D.Zero)
        {
        }

        public DxfInsert(DxfBlock block, Point3D insertionPoint)
        {
            Block = block;
            InsertionPoint = insertionPoint;
        }

        public DxfBlock Block { get; set; }

        public Point3D InsertionPoint { get; set; }

        public Vector3D ScaleFactor { get; set; } = new(1, 1, 1);

        public double Rotation { get; set; }

        public List<DxfAttribute> Attributes { get; private set; } = new();

        public override string EntityType => "INSERT";

        /// <summary>Block coordinates to the insert's: base point to insertion point, scaled and rotated.</summary>
        public Matrix4D BasicBlockInsertionTransform =>
            Transformation4D.Translation(InsertionPoint.X, InsertionPoint.Y, InsertionPoint.Z)
            * Transformation4D.RotateZ(Rotation)
            * Transformation4D.Scaling(ScaleFactor.X, ScaleFactor.Y, ScaleFactor.Z)
            * Transformation4D.Translation(-(Block?.BasePoint.X ?? 0), -(Block?.BasePoint.Y ?? 0), -(Block?.BasePoint.Z ?? 0));

        protected override void CopyDeep(DxfEntity original, CloneContext cloneContext)
        {
            DxfInsert source = (DxfInsert)original;
            Block = cloneContext?.ResolveBlock(source.Block) ?? source.Block;
            Attributes = source.Attributes.Select(a => (DxfAttribute)a.Clone(cloneContext)).ToList();
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            Point3D unitX = matrix.Transform(InsertionPoint + new Vector3D(1, 0, 0));
            InsertionPoint = matrix.Transform(InsertionPoint);
            Vector3D axis = unitX - InsertionPoint;
            double scale = System.Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y);
            ScaleFactor = new Vector3D(ScaleFactor.X * scale, ScaleFactor.Y * scale, ScaleFactor.Z);
            Rotation += System.Math.Atan2(axis.Y, axis.X);
            foreach (DxfAttribute attribute in Attributes)
            {
                attribute.TransformMe(config, matrix);
            }
        }

        internal override void AddBounds(Bounds3D bounds, Matrix4D transform)
        {
            if (Block != null)
            {
                Matrix4D inner = transform * BasicBlockInsertionTransform;
                foreach (DxfEntity entity in Block.Entities)
                {
                    entity.AddBounds(bounds, inner);
                }
            }
            foreach (DxfAttribute attribute in Attributes)
            {
                attribute.AddBounds(bounds, transform);
            }
        }
    }

    /// <summary>An image file shown in a rectangle; its corner is the insertion point.</summary>
    public class DxfImage : DxfEntity
    {
        public DxfImageDef ImageDef { get; set; }

        public Point3D InsertionPoint { get; set; }

        public Vector3D XAxis { get; set; } = new(1, 0, 0);

        public Vector3D YAxis { get; set; } = new(0, 1, 0);

        public ImageDisplayFlags ImageDisplayFlags { get; set; }

        public List<Point2D> BoundaryVertices { get; private set; } = new();

        public override string EntityType => "IMAGE";

        /// <summary>The clip boundary becomes the whole image.</summary>
        public void SetDefaultBoundaryVertices()
        {
            BoundaryVertices = new List<Point2D> { new(-0.5, -0.5), new((ImageDef?.DefaultPixelSize.X ?? 1) - 0.5, (ImageDef?.DefaultPixelSize.Y ?? 1) - 0.5) };
        }

        protected override void CopyDeep(DxfEntity original, CloneContext cloneContext)
        {
            BoundaryVertices = new List<Point2D>(((DxfImage)original).BoundaryVertices);
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            InsertionPoint = matrix.Transform(InsertionPoint);
            XAxis = matrix.Transform(XAxis);
            YAxis = matrix.Transform(YAxis);
        }

        internal override void AddBounds(Bounds3D bounds, Matrix4D transform)
        {
            double width = ImageDef?.Size.X ?? 0;
            double height = ImageDef?.Size.Y ?? 0;
            bounds.Update(transform.Transform(InsertionPoint));
            bounds.Update(transform.Transform(InsertionPoint + new Vector3D(width, height, 0)));
        }
    }

    [Flags]
    public enum ImageDisplayFlags
    {
        None = 0,
        ShowImage = 1,
        ShowImageWhenNotAlignedWithScreen = 2,
        UseClippingBoundary = 4,
        TransparencyOn = 8,
    }

    /// <summary>How a cell's value is formatted.</summary>
    public abstract class DxfValueFormat
    {
        public class String : DxfValueFormat
        {
        }
    }

    /// <summary>What one cell holds: text (with its format) or a block.</summary>
    public class DxfTableCellContent
    {
        public DxfTableCellContent(DxfValueFormat valueFormat, string value)
        {
            ValueFormat = valueFormat;
            Value = value;
        }

        public DxfTableCellContent(DxfBlock block)
        {
            Block = block;
        }

        public DxfValueFormat ValueFormat { get; }

        public string Value { get; }

        public DxfBlock Block { get; }
    }

    public class DxfTableCell
    {
        public List<DxfTableCellContent> Contents { get; } = new();

        public DxfTableCellStyleOverrides CellStyleOverrides { get; } = new();
    }

    public class DxfTableColumn
    {
        public double Width { get; set; } = 1;
    }

    public class DxfTableRow
    {
        internal DxfTableRow(int columnCount)
        {
            for (int i = 0; i < columnCount; i++)
            {
                Cells.Add(new DxfTableCell());
            }
        }

        public double Height { get; set; }

        public List<DxfTableCell> Cells { get; } = new();
    }

    /// <summary>A block of cells merged into one, from (top row, left column) to (bottom row, right column).</summary>
    public class DxfTableCellRange
    {
        public DxfTableCellRange(int topRowIndex, int leftColumnIndex, int bottomRowIndex, int rightColumnIndex)
        {
            TopRowIndex = topRowIndex;
            LeftColumnIndex = leftColumnIndex;
            BottomRowIndex = bottomRowIndex;
            RightColumnIndex = rightColumnIndex;
        }

        public int TopRowIndex { get; }

        public int LeftColumnIndex { get; }

        public int BottomRowIndex { get; }

        public int RightColumnIndex { get; }
    }

    /// <summary>A table of rows and columns whose insertion point is its top left corner.</summary>
    public class DxfTable : DxfEntity
    {
        public DxfTable(DxfTableStyle tableStyle)
        {
            TableStyle = tableStyle;
        }

        public DxfTableStyle TableStyle { get; set; }

        public Point3D InsertionPoint { get; set; }

        public List<DxfTableColumn> Columns { get; private set; } = new();

        public List<DxfTableRow> Rows { get; private set; } = new();

        public List<DxfTableCellRange> MergedCellRanges { get; private set; } = new();

        public override string EntityType => "ACAD_TABLE";

        /// <summary>Adding columns adds a cell to every row; removing them drops the last ones.</summary>
        public int ColumnCount
        {
            get => Columns.Count;
            set
            {
                while (Columns.Count < value)
                {
                    Columns.Add(new DxfTableColumn());
                    Rows.ForEach(row => row.Cells.Add(new DxfTableCell()));
                }
                while (Columns.Count > value)
                {
                    Columns.RemoveAt(Columns.Count - 1);
                    Rows.ForEach(row => row.Cells.RemoveAt(row.Cells.Count - 1));
                }
            }
        }

        public int RowCount
        {
            get => Rows.Count;
            set
            {
                while (Rows.Count < value)
                {
                    Rows.Add(new DxfTableRow(Columns.Count));
                }
                while (Rows.Count > value)
                {
                    Rows.RemoveAt(Rows.Count - 1);
                }
            }
        }

        protected override void CopyDeep(DxfEntity original, CloneContext cloneContext)
        {
            DxfTable source = (DxfTable)original;
            Columns = source.Columns.Select(c => new DxfTableColumn { Width = c.Width }).ToList();
            Rows = source.Rows.ToList();
            MergedCellRanges = source.MergedCellRanges.ToList();
        }

        public override void TransformMe(TransformConfig config, Matrix4D matrix)
        {
            InsertionPoint = matrix.Transform(InsertionPoint);
        }

        internal override void AddBounds(Bounds3D bounds, Matrix4D transform)
        {
            double width = Columns.Sum(c => c.Width);
            double height = Rows.Sum(r => r.Height);
            bounds.Update(transform.Transform(InsertionPoint));
            bounds.Update(transform.Transform(InsertionPoint + new Vector3D(width, -height, 0)));
        }
    }
}
