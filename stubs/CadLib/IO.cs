/*
 * Stand-in for CadLib (not served), continued: WW.Cad.IO. DxfWriter writes a model in DXF's text
 * form (HEADER with the version and units; TABLES with viewports, line types, layers and text
 * styles; BLOCKS; ENTITIES; a table is written as its grid lines and cell texts). DxfReader reads
 * such a file back: layers, text styles, blocks with their base points and the entities this
 * stand-in knows (LINE, LWPOLYLINE, CIRCLE, TEXT, MTEXT, ATTDEF, ATTRIB, INSERT, HATCH); other
 * entities are skipped. DWG is a binary format that is not read here: DwgReader refuses.
 */
using System.Globalization;
using System.IO;
using System.Text;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.IO
{
    public class DxfException : Exception
    {
        public DxfException(string message) : base(message)
        {
        }
    }

    public static class DxfWriter
    {
        /// <summary>
        /// Only this path overload exists here, and the output is always DXF text; CadLib also
        /// offers writing binary DXF.
        /// </summary>
        public static void Write(string path, DxfModel model)
        {
            using FileStream stream = File.Create(path);
            Write(stream, model);
        }

        public static void Write(Stream stream, DxfModel model)
        {
            using StreamWriter writer = new(stream, new UTF8Encoding(false), 4096, leaveOpen: true) { NewLine = "\r\n" };
            new Output(writer).WriteModel(model);
        }

        private sealed class Output
        {
            private readonly TextWriter writer;

            public Output(TextWriter writer)
            {
                this.writer = writer;
            }

            private void Pair(int code, string value)
            {
                writer.WriteLine(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
                writer.WriteLine(value ?? string.Empty);
            }

            private void Pair(int code, double value) => Pair(code, value.ToString("0.0###############", CultureInfo.InvariantCulture));

            private void Pair(int code, int value) => Pair(code, value.ToString(CultureInfo.InvariantCulture));

            private void Point(int code, Point3D p)
            {
                Pair(code, p.X);
                Pair(code + 10, p.Y);
                Pair(code + 20, p.Z);
            }

            private void Point(int code, Point2D p)
            {
                Pair(code, p.X);
                Pair(code + 10, p.Y);
            }

            private static string VersionName(DxfVersion version) => version switch
            {
                DxfVersion.Dxf12 => "AC1009",
                DxfVersion.Dxf14 => "AC1014",
                DxfVersion.Dxf15 => "AC1015",
                DxfVersion.Dxf18 => "AC1018",
                DxfVersion.Dxf21 => "AC1021",
                DxfVersion.Dxf24 => "AC1024",
                DxfVersion.Dxf27 => "AC1027",
                _ => throw new DxfException($"DXF version {version} cannot be written."),
            };

            public void WriteModel(DxfModel model)
            {
                Pair(0, "SECTION");
                Pair(2, "HEADER");
                Pair(9, "$ACADVER");
                Pair(1, VersionName(model.Version));
                Pair(9, "$INSUNITS");
                Pair(70, (int)model.Header.InsUnits);
                Pair(9, "$LUNITS");
                Pair(70, (int)model.Header.LinearUnitFormat);
                Pair(0, "ENDSEC");

                Pair(0, "SECTION");
                Pair(2, "TABLES");
                Table("VPORT", model.VPorts, vport =>
                {
                    Pair(2, vport.Name);
                    Pair(70, 0);
                    Point(12, vport.Center);
                    Pair(40, vport.Height);
                    Pair(41, vport.AspectRatio);
                });
                Table("LTYPE", model.LineTypes, lineType =>
                {
                    Pair(2, lineType.Name);
                    Pair(70, 0);
                    Pair(3, string.Empty);
                    Pair(72, 65);
                    Pair(73, lineType.Elements.Length);
                    Pair(40, lineType.PatternLength);
                    foreach (double element in lineType.Elements)
                    {
                        Pair(49, element);
                        Pair(74, 0);
                    }
                });
                List<DxfLayer> layers = model.Layers.ToList();
                if (!layers.Any(layer => layer.IsZeroLayer))
                {
                    layers.Insert(0, new DxfLayer("0"));
                }
                Table("LAYER", layers, layer =>
                {
                    Pair(2, layer.Name);
                    Pair(70, 0);
                    int index = layer.Color.IsRgb ? 7 : layer.Color.ColorIndex;
                    Pair(62, layer.Enabled ? index : -index);
                    if (layer.Color.IsRgb)
                    {
                        Pair(420, layer.Color.Rgb);
                    }
                    // Every layer gets the CONTINUOUS line type here whatever the model holds,
                    // whereas CadLib writes the layer's own line type.
                    Pair(6, "CONTINUOUS");
                });
                Table("STYLE", model.TextStyles, style =>
                {
                    Pair(2, style.Name);
                    Pair(70, 0);
                    Pair(40, style.Height);
                    Pair(41, style.WidthFactor);
                    Pair(3, style.FontFilename);
                });
                Pair(0, "ENDSEC");

                Pair(0, "SECTION");
                Pair(2, "BLOCKS");
                foreach (DxfBlock block in model.Blocks)
                {
                    Pair(0, "BLOCK");
                    Pair(8, block.Layer?.Name ?? "0");
                    Pair(2, block.Name);
                    Pair(70, block.AttributeDefinitions.Any() ? 2 : 0);
                    Point(10, block.BasePoint);
                    Pair(3, block.Name);
                    foreach (DxfEntity entity in block.Entities)
                    {
                        Entity(entity);
                    }
                    Pair(0, "ENDBLK");
                    Pair(8, block.Layer?.Name ?? "0");
                }
                Pair(0, "ENDSEC");

                Pair(0, "SECTION");
                Pair(2, "ENTITIES");
                foreach (DxfEntity entity in model.Entities)
                {
                    Entity(entity);
                }
                Pair(0, "ENDSEC");
                Pair(0, "EOF");
            }

            private void Table<T>(string name, IEnumerable<T> items, Action<T> write)
            {
                List<T> list = items.ToList();
                Pair(0, "TABLE");
                Pair(2, name);
                Pair(70, list.Count);
                foreach (T item in list)
                {
                    Pair(0, name);
                    write(item);
                }
                Pair(0, "ENDTAB");
            }

            private void Common(DxfEntity entity, string type)
            {
                Pair(0, type);
                Pair(8, entity.Layer?.Name ?? "0");
                if (entity.LineType != null)
                {
                    Pair(6, entity.LineType.Name);
                }
                Color color = entity.Color.Value;
                if (color.IsRgb)
                {
                    Pair(420, color.Rgb);
                }
                else if (color.ColorIndex != 256)
                {
                    Pair(62, color.ColorIndex);
                }
                if (entity.Transparency.Alpha != 255)
                {
                    Pair(440, 0x02000000 | entity.Transparency.Alpha);
                }
            }

            private void TextFields(DxfText text)
            {
                Point(10, text.AlignmentPoint1);
                Pair(40, text.Height);
                Pair(1, text.Text);
                Pair(50, text.Rotation * 180 / System.Math.PI);
                if (text.Style != null)
                {
                    Pair(7, text.Style.Name);
                }
                if (text.AlignmentPoint2.HasValue)
                {
                    Point(11, text.AlignmentPoint2.Value);
                }
            }

            private void Entity(DxfEntity entity)
            {
                switch (entity)
                {
                    case DxfLine line:
                        Common(line, "LINE");
                        Point(10, line.Start);
                        Point(11, line.End);
                        break;
                    case DxfPolyline2D polyline:
                        Common(polyline, "LWPOLYLINE");
                        Pair(90, polyline.Vertices.Count);
                        Pair(70, polyline.Closed ? 1 : 0);
                        foreach (DxfVertex2D vertex in polyline.Vertices)
                        {
                            Point(10, vertex.Position);
                        }
                        break;
                    case DxfCircle circle:
                        Common(circle, "CIRCLE");
                        Point(10, circle.Center);
                        Pair(40, circle.Radius);
                        break;
                    case DxfAttributeDefinition definition:
                        Common(definition, "ATTDEF");
                        TextFields(definition);
                        Pair(3, definition.Prompt ?? definition.TagString);
                        Pair(2, definition.TagString);
                        Pair(70, 0);
                        break;
                    case DxfAttribute attribute:
                        Common(attribute, "ATTRIB");
                        TextFields(attribute);
                        Pair(2, attribute.TagString);
                        Pair(70, 0);
                        break;
                    case DxfText text:
                        Common(text, "TEXT");
                        TextFields(text);
                        break;
                    case DxfMText mtext:
                        Common(mtext, "MTEXT");
                        Point(10, mtext.InsertionPoint);
                        Pair(40, mtext.Height);
                        Pair(41, mtext.ReferenceRectangleWidth);
                        Pair(71, (int)mtext.AttachmentPoint);
                        Pair(1, mtext.Text);
                        if (mtext.Style != null)
                        {
                            Pair(7, mtext.Style.Name);
                        }
                        Pair(50, mtext.Rotation * 180 / System.Math.PI);
                        break;
                    case DxfInsert insert:
                        Common(insert, "INSERT");
                        if (insert.Attributes.Count > 0)
                        {
                            Pair(66, 1);
                        }
                        Pair(2, insert.Block?.Name ?? throw new DxfException("An insert refers to no block."));
                        Point(10, insert.InsertionPoint);
                        Pair(41, insert.ScaleFactor.X);
                        Pair(42, insert.ScaleFactor.Y);
                        Pair(43, insert.ScaleFactor.Z);
                        Pair(50, insert.Rotation * 180 / System.Math.PI);
                        if (insert.Attributes.Count > 0)
                        {
                            insert.Attributes.ForEach(Entity);
                            Pair(0, "SEQEND");
                            Pair(8, insert.Layer?.Name ?? "0");
                        }
                        break;
                    case DxfHatch hatch:
                        Common(hatch, "HATCH");
                        Point(10, Point3D.Zero);
                        Pair(210, 0.0);
                        Pair(220, 0.0);
                        Pair(230, 1.0);
                        Pair(2, "SOLID");
                        Pair(70, 1);
                        Pair(71, 0);
                        Pair(91, hatch.BoundaryPaths.Count);
                        foreach (DxfHatch.BoundaryPath path in hatch.BoundaryPaths)
                        {
                            Pair(92, 0);
                            Pair(93, path.Edges.Count);
                            foreach (DxfHatch.BoundaryPath.Edge edge in path.Edges)
                            {
                                HatchEdge(edge);
                            }
                            Pair(97, 0);
                        }
                        Pair(75, 0);
                        Pair(76, 1);
                        Pair(98, 0);
                        break;
                    case DxfImage image:
                        Common(image, "IMAGE");
                        Point(10, image.InsertionPoint);
                        Point(11, new Point3D(image.XAxis));
                        Point(12, new Point3D(image.YAxis));
                        Pair(13, image.ImageDef?.DefaultPixelSize.X ?? 1);
                        Pair(23, image.ImageDef?.DefaultPixelSize.Y ?? 1);
                        Pair(70, (int)image.ImageDisplayFlags);
                        Pair(1, image.ImageDef?.Filename);
                        break;
                    case DxfTable table:
                        WriteTable(table);
                        break;
                    default:
                        throw new DxfException($"Entity {entity.EntityType} cannot be written.");
                }
            }

            private void HatchEdge(DxfHatch.BoundaryPath.Edge edge)
            {
                switch (edge)
                {
                    case DxfHatch.BoundaryPath.LineEdge line:
                        Pair(72, 1);
                        Point(10, line.Start);
                        Point(11, line.End);
                        break;
                    case DxfHatch.BoundaryPath.ArcEdge arc:
                        Pair(72, 2);
                        Point(10, arc.Center);
                        Pair(40, arc.Radius);
                        Pair(50, arc.StartAngle * 180 / System.Math.PI);
                        Pair(51, arc.EndAngle * 180 / System.Math.PI);
                        Pair(73, arc.CounterClockWise ? 1 : 0);
                        break;
                    case DxfHatch.BoundaryPath.EllipseEdge ellipse:
                        Pair(72, 3);
                        Point(10, ellipse.Center);
                        Point(11, new Point2D(ellipse.MajorAxisEndPoint.X, ellipse.MajorAxisEndPoint.Y));
                        Pair(40, ellipse.MinorToMajorRatio);
                        Pair(50, ellipse.StartAngle * 180 / System.Math.PI);
                        Pair(51, ellipse.EndAngle * 180 / System.Math.PI);
                        Pair(73, ellipse.CounterClockWise ? 1 : 0);
                        break;
                }
            }

            /// <summary>A table as its grid lines and its cells' texts, from its top left corner down.</summary>
            private void WriteTable(DxfTable table)
            {
                double width = table.Columns.Sum(c => c.Width);
                double y = table.InsertionPoint.Y;
                DxfLine Line(double x1, double y1, double x2, double y2) => new(new Point3D(x1, y1, 0), new Point3D(x2, y2, 0)) { Layer = table.Layer };
                Entity(Line(table.InsertionPoint.X, y, table.InsertionPoint.X + width, y));
                for (int r = 0; r < table.Rows.Count; r++)
                {
                    DxfTableRow row = table.Rows[r];
                    double x = table.InsertionPoint.X;
                    for (int c = 0; c < row.Cells.Count && c < table.Columns.Count; c++)
                    {
                        foreach (DxfTableCellContent content in row.Cells[c].Contents.Where(content => content.Value != null))
                        {
                            double textHeight = row.Cells[c].CellStyleOverrides.TextHeight ?? table.TableStyle?.DataCellStyle.TextHeight ?? 0.18;
                            Entity(new DxfMText(content.Value, new Point3D(x + table.TableStyle?.HorizontalCellMargin ?? 0, y - (table.TableStyle?.VerticalCellMargin ?? 0), 0), textHeight)
                            {
                                Layer = table.Layer,
                                ReferenceRectangleWidth = table.Columns[c].Width,
                            });
                        }
                        x += table.Columns[c].Width;
                    }
                    y -= row.Height;
                    Entity(Line(table.InsertionPoint.X, y, table.InsertionPoint.X + width, y));
                }
                double columnX = table.InsertionPoint.X;
                Entity(Line(columnX, table.InsertionPoint.Y, columnX, y));
                foreach (DxfTableColumn column in table.Columns)
                {
                    columnX += column.Width;
                    Entity(Line(columnX, table.InsertionPoint.Y, columnX, y));
                }
            }
        }
    }

    public static class DxfReader
    {
        public static DxfModel Read(string path)
        {
            using FileStream stream = File.OpenRead(path);
            return Read(stream);
        }

        public static DxfModel Read(Stream stream)
        {
            using StreamReader reader = new(stream, Encoding.UTF8, true, 4096, leaveOpen: true);
            List<(int Code, string Value)> pairs = new();
            while (reader.ReadLine() is { } codeLine)
            {
                string value = reader.ReadLine() ?? throw new DxfException("The file ends inside a group.");
                if (!int.TryParse(codeLine.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int code))
                {
                    throw new DxfException($"\"{codeLine.Trim()}\" is not a group code.");
                }
                pairs.Add((code, value.Trim()));
            }
            return new Input(pairs).ReadModel();
        }

        private sealed class Input
        {
            private readonly List<(int Code, string Value)> pairs;
            private readonly List<(DxfInsert Insert, string BlockName)> inserts = new();
            /// <summary>
            /// The model read back always carries Dxf21 here whatever the file's $ACADVER says,
            /// where CadLib sets the model's version from the file.
            /// </summary>
            private readonly DxfModel model = new(DxfVersion.Dxf21);
            private int position;

            public Input(List<(int Code, string Value)> pairs)
            {
                this.pairs = pairs;
            }

            private (int Code, string Value) Current => position < pairs.Count ? pairs[position] : (0, "EOF");

            public DxfModel ReadModel()
            {
                while (position < pairs.Count)
                {
                    if (Current is (0, "SECTION"))
                    {
                        position++;
                        string name = Current.Value;
                        position++;
                        switch (name)
                        {
                            case "HEADER":
                                ReadHeader();
                                break;
                            case "TABLES":
                                ReadTables();
                                break;
                            case "BLOCKS":
                                ReadBlocks();
                                break;
                            case "ENTITIES":
                                ReadEntities(model.Entities, "ENDSEC");
                                break;
                            default:
                                SkipTo("ENDSEC");
                                break;
                        }
                        position++;
                    }
                    else if (Current is (0, "EOF"))
                    {
                        break;
                    }
                    else
                    {
                        position++;
                    }
                }
                foreach ((DxfInsert insert, string blockName) in inserts)
                {
                    insert.Block = model.Blocks[blockName] ?? throw new DxfException($"An insert refers to block {blockName}, which the file lacks.");
                }
                return model;
            }

            private void SkipTo(string marker)
            {
                while (position < pairs.Count && Current != (0, marker))
                {
                    position++;
                }
            }

            /// <summary>The groups of one object, up to the next group 0.</summary>
            private List<(int Code, string Value)> Groups()
            {
                List<(int, string)> groups = new();
                position++;
                while (position < pairs.Count && Current.Code != 0)
                {
                    groups.Add(Current);
                    position++;
                }
                return groups;
            }

            private static double D(string value) => double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);

            private static int I(string value) => int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);

            private void ReadHeader()
            {
                while (position < pairs.Count && Current != (0, "ENDSEC"))
                {
                    if (Current is (9, "$INSUNITS") && position + 1 < pairs.Count)
                    {
                        model.Header.InsUnits = (DrawingUnits)I(pairs[position + 1].Value);
                    }
                    position++;
                }
            }

            /// <summary>
            /// Only LAYER and STYLE records are turned into objects here, so viewports and line
            /// types in the file are dropped, and a layer keeps neither its line type nor other
            /// flags; CadLib reads all symbol tables. A style is built from groups 2 and 3 alone,
            /// so its height and width factor are lost.
            /// </summary>
            private void ReadTables()
            {
                while (position < pairs.Count && Current != (0, "ENDSEC"))
                {
                    if (Current is (0, "LAYER"))
                    {
                        List<(int Code, string Value)> g = Groups();
                        DxfLayer layer = new(Value(g, 2));
                        int color = I(Value(g, 62, "7"));
                        layer.Enabled = color >= 0;
                        layer.Color = g.Any(x => x.Code == 420)
                            ? Color.CreateFromRgb((byte)(I(Value(g, 420)) >> 16), (byte)(I(Value(g, 420)) >> 8), (byte)I(Value(g, 420)))
                            : Color.CreateFromColorIndex((short)System.Math.Abs(color));
                        model.Layers.Add(layer);
                    }
                    else if (Current is (0, "STYLE"))
                    {
                        List<(int Code, string Value)> g = Groups();
                        model.TextStyles.Add(new DxfTextStyle(Value(g, 2), Value(g, 3)));
                    }
                    else
                    {
                        position++;
                    }
                }
            }

            private void ReadBlocks()
            {
                while (position < pairs.Count && Current != (0, "ENDSEC"))
                {
                    if (Current is (0, "BLOCK"))
                    {
                        List<(int Code, string Value)> g = Groups();
                        DxfBlock block = new(Value(g, 2)) { BasePoint = P3(g, 10) };
                        ReadEntities(block.Entities, "ENDBLK");
                        Groups();
                        model.Blocks.Add(block);
                    }
                    else
                    {
                        position++;
                    }
                }
            }

            private void ReadEntities(DxfEntityCollection entities, string end)
            {
                while (position < pairs.Count && Current != (0, end))
                {
                    string type = Current.Value;
                    List<(int Code, string Value)> g = Groups();
                    DxfEntity entity = MakeEntity(type, g);
                    if (entity == null)
                    {
                        continue;
                    }
                    if (entity is DxfInsert insert && g.Any(x => x is (66, "1")))
                    {
                        while (Current is (0, "ATTRIB"))
                        {
                            insert.Attributes.Add((DxfAttribute)MakeEntity("ATTRIB", Groups()));
                        }
                        if (Current is (0, "SEQEND"))
                        {
                            Groups();
                        }
                    }
                    entities.Add(entity);
                }
            }

            private DxfEntity MakeEntity(string type, List<(int Code, string Value)> g)
            {
                DxfEntity entity;
                switch (type)
                {
                    case "LINE":
                        entity = new DxfLine(P3(g, 10), P3(g, 11));
                        break;
                    case "LWPOLYLINE":
                        List<double> xs = g.Where(x => x.Code == 10).Select(x => D(x.Value)).ToList();
                        List<double> ys = g.Where(x => x.Code == 20).Select(x => D(x.Value)).ToList();
                        entity = new DxfPolyline2D(xs.Zip(ys, (x, y) => new Point2D(x, y))) { Closed = (I(Value(g, 70, "0")) & 1) == 1 };
                        break;
                    case "CIRCLE":
                        entity = new DxfCircle { Center = P3(g, 10), Radius = D(Value(g, 40, "0")) };
                        break;
                    case "TEXT":
                        entity = Text(new DxfText(), g);
                        break;
                    case "ATTDEF":
                        entity = Text(new DxfAttributeDefinition { TagString = Value(g, 2), Prompt = Value(g, 3) }, g);
                        break;
                    case "ATTRIB":
                        entity = Text(new DxfAttribute { TagString = Value(g, 2) }, g);
                        break;
                    case "MTEXT":
                        entity = new DxfMText(string.Concat(g.Where(x => x.Code is 3 or 1).Select(x => x.Value)), P3(g, 10), D(Value(g, 40, "0.2")))
                        {
                            ReferenceRectangleWidth = D(Value(g, 41, "0")),
                            AttachmentPoint = (AttachmentPoint)I(Value(g, 71, "1")),
                            Rotation = D(Value(g, 50, "0")) * System.Math.PI / 180,
                            Style = model.TextStyles[Value(g, 7, "Standard")],
                        };
                        break;
                    case "INSERT":
                        DxfInsert insert = new()
                        {
                            InsertionPoint = P3(g, 10),
                            ScaleFactor = new Vector3D(D(Value(g, 41, "1")), D(Value(g, 42, "1")), D(Value(g, 43, "1"))),
                            Rotation = D(Value(g, 50, "0")) * System.Math.PI / 180,
                        };
                        inserts.Add((insert, Value(g, 2)));
                        entity = insert;
                        break;
                    case "HATCH":
                        entity = Hatch(g);
                        break;
                    default:
                        return null;
                }
                string layerName = Value(g, 8, "0");
                entity.Layer = model.Layers[layerName] ?? AddLayer(layerName);
                if (g.Any(x => x.Code == 420))
                {
                    int rgb = I(Value(g, 420));
                    entity.Color = EntityColor.CreateFromRgb((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb);
                }
                else if (g.Any(x => x.Code == 62))
                {
                    entity.Color = EntityColor.CreateFrom(Color.CreateFromColorIndex((short)I(Value(g, 62))));
                }
                return entity;
            }

            private DxfLayer AddLayer(string name)
            {
                DxfLayer layer = new(name);
                model.Layers.Add(layer);
                return layer;
            }

            private DxfText Text(DxfText text, List<(int Code, string Value)> g)
            {
                text.AlignmentPoint1 = P3(g, 10);
                if (g.Any(x => x.Code == 11))
                {
                    text.AlignmentPoint2 = P3(g, 11);
                }
                text.Height = D(Value(g, 40, "0.2"));
                text.Text = Value(g, 1, string.Empty);
                text.Rotation = D(Value(g, 50, "0")) * System.Math.PI / 180;
                text.Style = model.TextStyles[Value(g, 7, "Standard")];
                return text;
            }

            private static DxfHatch Hatch(List<(int Code, string Value)> g)
            {
                DxfHatch hatch = new();
                DxfHatch.BoundaryPath path = null;
                for (int i = 0; i < g.Count; i++)
                {
                    if (g[i].Code == 92)
                    {
                        path = new DxfHatch.BoundaryPath();
                        hatch.BoundaryPaths.Add(path);
                    }
                    else if (g[i].Code == 72 && path != null)
                    {
                        List<(int Code, string Value)> edge = g.Skip(i + 1).TakeWhile(x => x.Code is not (72 or 97 or 92 or 75)).ToList();
                        Point2D P(int code) => new(D(Value(edge, code, "0")), D(Value(edge, code + 10, "0")));
                        double A(int code) => D(Value(edge, code, "0")) * System.Math.PI / 180;
                        bool ccw = Value(edge, 73, "1") != "0";
                        path.Edges.Add(I(g[i].Value) switch
                        {
                            1 => new DxfHatch.BoundaryPath.LineEdge(P(10), P(11)),
                            2 => new DxfHatch.BoundaryPath.ArcEdge { Center = P(10), Radius = D(Value(edge, 40, "0")), StartAngle = A(50), EndAngle = A(51), CounterClockWise = ccw },
                            3 => new DxfHatch.BoundaryPath.EllipseEdge { Center = P(10), MajorAxisEndPoint = P(11) - new Point2D(0, 0), MinorToMajorRatio = D(Value(edge, 40, "1")), StartAngle = A(50), EndAngle = A(51), CounterClockWise = ccw },
                            _ => throw new DxfException($"Hatch edge type {g[i].Value} is not read."),
                        });
                    }
                }
                return hatch;
            }

            private static string Value(List<(int Code, string Value)> groups, int code, string fallback = null)
            {
                foreach ((int c, string v) in groups)
                {
                    if (c == code)
                    {
                        return v;
                    }
                }
                return fallback ?? throw new DxfException($"Group {code} is missing.");
            }

            private static Point3D P3(List<(int Code, string Value)> g, int code) =>
                new(D(Value(g, code, "0")), D(Value(g, code + 10, "0")), D(Value(g, code + 20, "0")));
        }
    }

    /// <summary>DWG is a binary format; this stand-in reads none.</summary>
    public static class DwgReader
    {
        public static DxfModel Read(Stream stream) => throw new DxfException("DWG files are not read by this stand-in; save the catalog as DXF.");
    }
}
