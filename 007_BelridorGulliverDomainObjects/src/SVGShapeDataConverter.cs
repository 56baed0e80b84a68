/*
 * Serializes shape data objects to a small SVG-style XML fragment and parses such fragments back
 * into shape objects. ConvertToData dispatches on the runtime type through GenerateData to one
 * writer per shape. Each writer emits one element whose attributes hold the rotation plus that
 * shape's geometry. ConvertToShape reads the first node, and GenerateShape dispatches on the
 * element name to the matching reader. Groups recurse through the same two dispatchers, so element
 * names and attribute formats must stay in step on both sides for stored text to read back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Holds no state besides constants, so one instance can serve any number of conversions; every
    /// read and write method works only on the reader or writer passed in.
    /// </summary>
    public class SVGShapeDataConverter : ShapeDataConverter
    {
        /// <summary>
        /// These names are used both when writing elements and when GenerateShape chooses a reader;
        /// renaming one makes stored text of that shape read back as null.
        /// </summary>
        private const string EllipseDataName = "ellipse";
        private const string PolygonDataName = "polygon";
        private const string SinglePointDataName = "single-point";
        private const string RectDataName = "rect";
        private const string LineDataName = "line";
        private const string CircleDataName = "circle";
        private const string GDataName = "g";
        internal SVGShapeDataConverter()
        {
            //Internal constructor. Shape data generation is provided by Drawing Data Converter
        }

        /// <summary>
        /// Parses stored text into a shape. Null or empty text returns null without creating a
        /// reader. Otherwise only the first node decides the result: a known element name selects
        /// its reader, and any other name yields null. XML syntax errors are caught and also yield
        /// null, while conversion errors from malformed numbers or booleans are not caught here.
        /// </summary>
        public override IDrawingData ConvertToShape(string stringData)
        {
            IShapeData shapeData = null;
            //SVG Conversion
            if (!string.IsNullOrEmpty(stringData))
            {
                // Auto conformance lets the reader accept a fragment, which is needed because a
                // group is stored as a g element followed by a sibling element for its own shape.
                XmlReader reader = XmlReader.Create(new StringReader(stringData), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Auto });
                try
                {
                    // Read positions the reader on the first node, whose name GenerateShape
                    // switches on; the attribute readers rely on the reader still sitting on that
                    // start element.
                    if (reader.Read())
                    {
                        shapeData = GenerateShape(reader);
                    }
                }
                catch (XmlException)
                {
                }
                finally
                {
                    // Closing in finally releases the reader whether parsing succeeded, failed
                    // with an XML error, or threw anything else.
                    reader.Close();
                }
            }
            return shapeData;
        }

        /// <summary>
        /// Maps an element name to its reader with case-sensitive matching, so "Rect" or "POLYGON"
        /// return null. It is called both for the root element and for each child inside a group,
        /// which makes group parsing recursive.
        /// </summary>
        private IShapeData GenerateShape(XmlReader xmlReader)
        {
            switch (xmlReader.Name)
            {
                case PolygonDataName:
                    return GeneratePointShape(xmlReader);
                case SinglePointDataName:
                    return GenerateSinglePointData(xmlReader);
                case RectDataName:
                    return GenerateRectangleShape(xmlReader);
                case LineDataName:
                    return GenerateLineShape(xmlReader);
                case CircleDataName:
                    return GenerateCircleShape(xmlReader);
                case EllipseDataName:
                    return GenerateEllipseShape(xmlReader);
                case GDataName:
                    return GenerateCompositeShapeData(xmlReader);
            }
            return null;
        }

        /// <summary>
        /// Serializes a shape to stored text. Null gives an empty string, and a floor-plan image is
        /// stored as its parent ID rather than as XML. Any other input is written as XML, and an
        /// XML error leaves the result empty. Input that matches no shape type in GenerateData also
        /// produces an empty string, because nothing is written.
        /// </summary>
        public override string ConvertToData(IDrawingData drawingData)
        {
            string stringData = string.Empty;
            if (drawingData != null)
            {
                //Check whether this shape is a floorplan image
                if (drawingData is FloorPlanImage)
                {
                    // The parent ID is the whole stored value; no rotation or geometry is written
                    // for an image.
                    stringData = ((IImageData)drawingData).ParentID.ToString();

                }
                else
                {
                    StringBuilder destination = new StringBuilder();
                    XmlWriter writer = null;
                    try
                    {
                        // Omitting the declaration keeps stored text to the bare elements, and
                        // Auto conformance permits the two top-level elements that a group with
                        // its own shape produces.
                        writer = XmlWriter.Create(destination, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Auto });
                        GenerateData(writer, drawingData as IShapeData);
                        // Flush pushes buffered output into the StringBuilder before it is read;
                        // without it the string could be incomplete.
                        writer.Flush();
                        stringData = destination.ToString();
                    }
                    catch (XmlException)
                    {
                    }
                    finally
                    {
                        writer.Close();
                    }
                }
            }
            return stringData;
        }

        /// <summary>
        /// Picks the writer by runtime type. Checks run in order and the first match wins, so if a
        /// type satisfies more than one test, the earlier branch decides its element name. Anything
        /// unmatched, including null, writes nothing.
        /// </summary>
        private void GenerateData(XmlWriter writer, IShapeData shapeData)
        {
            if (shapeData is CircleData)
            {
                GenerateCircleData(shapeData, writer);
            }
            else if (shapeData is EllipseData)
            {
                GenerateEllipseData(shapeData, writer);
            }
            else if (shapeData is LineData)
            {
                GenerateLineData(shapeData, writer);
            }
            else if (shapeData is PointData)
            {
                GeneratePointData(shapeData, writer);
            }
            else if (shapeData is RectangleData)
            {
                GenerateRectangleData(shapeData, writer);
            }
            else if (shapeData is CompositeShapeData)
            {
                GenerateCompositeSVGData(shapeData, writer);
            }
            else if (shapeData is SinglePointData)
            {
                this.GenerateSinglePointData(shapeData, writer);
            }
        }

        /// <summary>
        /// Rotation is the one attribute written for every shape element; the g wrapper never gets
        /// it.
        /// </summary>
        static void WriteCommonAttributes(XmlWriter writer, IShapeData shape)
        {
            writer.WriteAttributeString("rotation", shape.RotationAngle.ToString(CultureInfo.InvariantCulture));
        }

        static void ReadCommonAttributes(XmlReader reader, IShapeData shape)
        {
            shape.RotationAngle = Convert.ToDouble(reader.GetAttribute("rotation"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes one ellipse element with rotation before the geometry, for example &lt;ellipse
        /// rotation="0" cx="5" cy="5" rx="3" ry="2" hideShape="False" /&gt;.
        /// </summary>
        private static void GenerateEllipseData(IDrawingData drawingData, XmlWriter writer)
        {
            EllipseData ellipseData = (EllipseData)drawingData;

            writer.WriteStartElement(EllipseDataName);
            WriteCommonAttributes(writer, ellipseData);
            WriteEllipseAttributes(writer, ellipseData);
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Writes a circle element carrying rotation, centre and radius.
        /// </summary>
        private static void GenerateCircleData(IDrawingData drawingData, XmlWriter writer)
        {
            CircleData circleData = drawingData as CircleData;

            if (circleData != null)
            {

                writer.WriteStartElement(CircleDataName);
                WriteCommonAttributes(writer, circleData);
                WriteCircleAttributes(writer, circleData);
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        private static EllipseData GenerateEllipseShape(XmlReader xmlReader)
        {
            EllipseData ellipseData = new EllipseData();
            ReadCommonAttributes(xmlReader, ellipseData);
            ReadEllipseAttributes(xmlReader, ellipseData);
            return ellipseData;
        }

        private static CircleData GenerateCircleShape(XmlReader xmlReader)
        {
            CircleData circleData = new CircleData();
            ReadCommonAttributes(xmlReader, circleData);
            ReadCircleAttributes(xmlReader, circleData);
            return circleData;
        }

        /// <summary>
        /// Each attribute is read independently. Through Convert's null handling, a missing number
        /// becomes 0 and a missing hideShape becomes false. Text that is not a valid number throws
        /// FormatException to the caller.
        /// </summary>
        private static void ReadEllipseAttributes(XmlReader xmlReader, EllipseData ellipseData)
        {
            double x = Convert.ToDouble(xmlReader.GetAttribute("cx"), CultureInfo.InvariantCulture);
            double y = Convert.ToDouble(xmlReader.GetAttribute("cy"), CultureInfo.InvariantCulture);
            ellipseData.Center = new System.Windows.Point(x, y);
            ellipseData.XRadius = Convert.ToDouble(xmlReader.GetAttribute("rx"), CultureInfo.InvariantCulture);
            ellipseData.YRadius = Convert.ToDouble(xmlReader.GetAttribute("ry"), CultureInfo.InvariantCulture);
            ellipseData.HideShape = Convert.ToBoolean(xmlReader.GetAttribute("hideShape"), CultureInfo.InvariantCulture);
        }

        private static void ReadCircleAttributes(XmlReader xmlReader, CircleData circleData)
        {
            double x = Convert.ToDouble(xmlReader.GetAttribute("cx"), CultureInfo.InvariantCulture);
            double y = Convert.ToDouble(xmlReader.GetAttribute("cy"), CultureInfo.InvariantCulture);
            circleData.Center = new System.Windows.Point(x, y);
            circleData.Radius = Convert.ToDouble(xmlReader.GetAttribute("r"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Invariant culture always writes 1.5 as "1.5", so text saved under a locale with a comma
        /// decimal separator still parses elsewhere.
        /// </summary>
        private static void WriteEllipseAttributes(XmlWriter writer, EllipseData ellipseData)
        {
            writer.WriteAttributeString("cx", ellipseData.Center.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("cy", ellipseData.Center.Y.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("rx", ellipseData.XRadius.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("ry", ellipseData.YRadius.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("hideShape", ellipseData.HideShape.ToString(CultureInfo.InvariantCulture));
        }

        private static void WriteCircleAttributes(XmlWriter writer, CircleData circleData)
        {
            writer.WriteAttributeString("cx", circleData.Center.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("cy", circleData.Center.Y.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("r", circleData.Radius.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes a PointData as a polygon element with its points list and hide flag.
        /// </summary>
        private static void GeneratePointData(IDrawingData drawingData, XmlWriter writer)
        {
            PointData pointData = drawingData as PointData;

            if (pointData != null)
            {

                writer.WriteStartElement(PolygonDataName);
                WriteCommonAttributes(writer, pointData);
                WritePointAttributes(writer, pointData);
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        /// <summary>
        /// Builds the PointData stored under the polygon element name.
        /// </summary>
        private static PointData GeneratePointShape(XmlReader xmlReader)
        {
            PointData pointData = new PointData();
            ReadCommonAttributes(xmlReader, pointData);
            ReadPointAttributes(xmlReader, pointData);
            return pointData;
        }

        /// <summary>
        /// The list is cleared first so the parsed attribute replaces, rather than adds to, any
        /// points the new object starts with.
        /// </summary>
        private static void ReadPointAttributes(XmlReader xmlReader, PointData pointData)
        {
            pointData.Points.Clear();
            // Splitting on any whitespace character accepts points separated by spaces, tabs or
            // line breaks. The writer ends with a trailing space, so "1,2 3,4 " splits into "1,2",
            // "3,4" and an empty token.
            string[] points = xmlReader.GetAttribute("points").Split(' ', '\t', '\r', '\n');

            foreach (string point in points)
            {
                string[] pointCoordinates = point.Split(',');
                // Tokens that do not split into exactly two parts are skipped without error. The
                // empty trailing token above and stray text like "7" are dropped, so only
                // well-formed pairs become points.
                if (pointCoordinates.Count() == 2)
                {
                    pointData.Points.Add(new System.Windows.Point(Convert.ToDouble(pointCoordinates[0], CultureInfo.InvariantCulture),
                                                                   Convert.ToDouble(pointCoordinates[1], CultureInfo.InvariantCulture)));
                }
            }
            pointData.HideShape = Convert.ToBoolean(xmlReader.GetAttribute("hideShape"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes points as "x,y" pairs, each followed by a space; (1,2),(3.5,4) becomes "1,2 3.5,4
        /// ". The comma between coordinates is why invariant culture matters here.
        /// </summary>
        private static void WritePointAttributes(XmlWriter writer, PointData pointData)
        {
            StringBuilder pointsBuilder = new StringBuilder();
            foreach (System.Windows.Point point in pointData.Points)
            {
                pointsBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0},{1}", point.X, point.Y);
                pointsBuilder.Append(" ");
            }
            writer.WriteAttributeString("points", pointsBuilder.ToString());
            writer.WriteAttributeString("hideShape", pointData.HideShape.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes a single-point element; the connection children go inside it, so the end tag
        /// follows them.
        /// </summary>
        private void GenerateSinglePointData(IShapeData shapeData, XmlWriter writer)
        {
            SinglePointData singlePointData = shapeData as SinglePointData;

            if (singlePointData != null)
            {
                writer.WriteStartElement(SinglePointDataName);
                WriteCommonAttributes(writer, singlePointData);
                WriteSinglePointAttributes(writer, singlePointData);
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        /// <summary>
        /// Writes the point as one "x,y" attribute and the alignment by enum name. Connection
        /// entries are written only when the list has any, as child elements Item1, Item2 and so on
        /// under a connectionInfoData wrapper. Each entry carries its flag as "True" or "False".
        /// </summary>
        private void WriteSinglePointAttributes(XmlWriter writer, SinglePointData pointData)
        {
            StringBuilder pointsBuilder = new StringBuilder();
            pointsBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0},{1}", pointData.Point.X, pointData.Point.Y);
            writer.WriteAttributeString("point", pointsBuilder.ToString());
            writer.WriteAttributeString("point-position", pointData.PointPosition.ToString());
            if (pointData.ConnectionInfoDataList.Any())
            {
                writer.WriteStartElement("connectionInfoData");
                int index = 1;
                foreach (ConnectionInfoData connectionInfoData in pointData.ConnectionInfoDataList)
                {
                    // The numbered element name encodes order; the reader expects exactly Item1,
                    // Item2 and so on in sequence.
                    writer.WriteStartElement("Item" + index.ToString());
                    writer.WriteAttributeString("isConnectionRepresentative", connectionInfoData.IsConnectionRepresentative.ToString());
                    writer.WriteEndElement();
                    index++;
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Unlike the other readers, this one may advance the XmlReader past the start element to
        /// consume the connection children.
        /// </summary>
        private IShapeData GenerateSinglePointData(XmlReader xmlReader)
        {
            SinglePointData pointData = new SinglePointData();
            ReadCommonAttributes(xmlReader, pointData);
            ReadSinglePointAttributes(xmlReader, pointData);
            return pointData;
        }

        /// <summary>
        /// Reads the point, the alignment and the connection flags. A point attribute that does not
        /// split into two parts leaves the point as constructed.
        /// </summary>
        private void ReadSinglePointAttributes(XmlReader xmlReader, SinglePointData pointData)
        {
            string[] pointAttribute = xmlReader.GetAttribute("point").Split(',');
            if (pointAttribute.Count() == 2)
            {
                pointData.Point = new System.Windows.Point(Convert.ToDouble(pointAttribute[0], CultureInfo.InvariantCulture),
                                                               Convert.ToDouble(pointAttribute[1], CultureInfo.InvariantCulture));

            }
            String pointPosition = xmlReader.GetAttribute("point-position");
            // Enum.IsDefined with a string checks for an exact, case-sensitive member name such as
            // "MiddleCenter". Anything else, including a missing attribute, keeps the default
            // PointPosition instead of throwing from Enum.Parse.
            if (pointPosition != null && Enum.IsDefined(typeof(ContentAlignment), pointPosition))
            {
                pointData.PointPosition = (System.Drawing.ContentAlignment)Enum.Parse(typeof(System.Drawing.ContentAlignment), pointPosition);
            }
            List<ConnectionInfoData> connectionInfoDataList = new List<ConnectionInfoData>();
            // An empty single-point element has no children, so reading on would consume the next
            // sibling; this check limits connection parsing to elements that can contain it.
            if (!xmlReader.IsEmptyElement)
            {
                bool read = xmlReader.Read();
                // The connection wrapper must be the very next node. The writer emits no
                // whitespace, so any other first child means no connection data is read.
                if (read && xmlReader.Name.Equals("connectionInfoData"))
                {
                    int index = 1;
                    while (xmlReader.Read())
                    {
                        // Stops at the wrapper's closing tag so nodes after it are not treated as
                        // items.
                        if ((xmlReader.NodeType == XmlNodeType.EndElement) && xmlReader.Name.Equals("connectionInfoData"))
                        {
                            break;
                        }
                        string itemName = "Item" + index.ToString();
                        // Items are matched by their expected name, so Item1, Item2, Item3 yields
                        // three entries. If Item2 were absent, Item3 would not match the expected
                        // "Item2" and no further entries would be added.
                        if (xmlReader.Name.Equals(itemName))
                        {
                            // Convert.ToBoolean accepts "True" or "False" in any case, and a
                            // missing attribute counts as false.
                            bool isConnectionRepresentative = Convert.ToBoolean(xmlReader.GetAttribute("isConnectionRepresentative"));
                            connectionInfoDataList.Add(new ConnectionInfoData(isConnectionRepresentative));
                            index++;
                        }
                    }
                }
            }
            // The list is handed over even when empty, so the object always ends up with an
            // explicit, possibly empty, connection list.
            pointData.SetConnectionInfoDatas(connectionInfoDataList);
        }

        private static void GenerateRectangleData(IDrawingData drawingData, XmlWriter writer)
        {
            RectangleData rectData = drawingData as RectangleData;

            if (rectData != null)
            {

                writer.WriteStartElement(RectDataName);
                WriteCommonAttributes(writer, rectData);
                WriteRectangleAttributes(writer, rectData);
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        private static RectangleData GenerateRectangleShape(XmlReader xmlReader)
        {
            RectangleData rectData = new RectangleData();
            ReadCommonAttributes(xmlReader, rectData);
            ReadRectangleAttributes(xmlReader, rectData);
            return rectData;
        }

        /// <summary>
        /// Rebuilds the edges from origin and size: x=4, y=2, width=6, height=6 gives Left 4, Right
        /// 10, Top 2, Bottom 8.
        /// </summary>
        private static void ReadRectangleAttributes(XmlReader xmlReader, RectangleData rectangleData)
        {
            rectangleData.Left = Convert.ToDouble(xmlReader.GetAttribute("x"), CultureInfo.InvariantCulture);
            rectangleData.Top = Convert.ToDouble(xmlReader.GetAttribute("y"), CultureInfo.InvariantCulture);
            rectangleData.Right = rectangleData.Left + Convert.ToDouble(xmlReader.GetAttribute("width"), CultureInfo.InvariantCulture);
            rectangleData.Bottom = rectangleData.Top + Convert.ToDouble(xmlReader.GetAttribute("height"), CultureInfo.InvariantCulture);
            rectangleData.HideShape = Convert.ToBoolean(xmlReader.GetAttribute("hideShape"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Normalizes so the stored width and height are never negative. Left 10, Right 4, Top 8,
        /// Bottom 2 writes x=4, y=2, width=6, height=6. After a round trip, Left is therefore the
        /// smaller horizontal edge and Top the smaller vertical one.
        /// </summary>
        private static void WriteRectangleAttributes(XmlWriter writer, RectangleData rectangleData)
        {
            double x = rectangleData.Left <= rectangleData.Right ? rectangleData.Left : rectangleData.Right;
            writer.WriteAttributeString("x", x.ToString(CultureInfo.InvariantCulture));

            double y = rectangleData.Top <= rectangleData.Bottom ? rectangleData.Top : rectangleData.Bottom;
            writer.WriteAttributeString("y", y.ToString(CultureInfo.InvariantCulture));

            double width = rectangleData.Left <= rectangleData.Right ? rectangleData.Right - rectangleData.Left : rectangleData.Left - rectangleData.Right;
            writer.WriteAttributeString("width", width.ToString(CultureInfo.InvariantCulture));

            double height = rectangleData.Top <= rectangleData.Bottom ? rectangleData.Bottom - rectangleData.Top : rectangleData.Top - rectangleData.Bottom;
            writer.WriteAttributeString("height", height.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("hideShape", rectangleData.HideShape.ToString(CultureInfo.InvariantCulture));
        }

        private static void GenerateLineData(IDrawingData drawingData, XmlWriter writer)
        {
            LineData lineData = drawingData as LineData;

            if (lineData != null)
            {
                writer.WriteStartElement(LineDataName);
                WriteCommonAttributes(writer, lineData);
                WriteLineAttributes(writer, lineData);
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        private static LineData GenerateLineShape(XmlReader xmlReader)
        {
            LineData lineData = new LineData();
            ReadCommonAttributes(xmlReader, lineData);
            ReadLineAttributes(xmlReader, lineData);
            return lineData;
        }

        /// <summary>
        /// Start and end are kept in their stored order, so the direction of a line survives a
        /// round trip.
        /// </summary>
        private static void ReadLineAttributes(XmlReader xmlReader, LineData lineData)
        {
            double startPointX = Convert.ToDouble(xmlReader.GetAttribute("x1"), CultureInfo.InvariantCulture);
            double startPointY = Convert.ToDouble(xmlReader.GetAttribute("y1"), CultureInfo.InvariantCulture);
            lineData.Start = new System.Windows.Point(startPointX, startPointY);
            double endPointX = Convert.ToDouble(xmlReader.GetAttribute("x2"), CultureInfo.InvariantCulture);
            double endPointY = Convert.ToDouble(xmlReader.GetAttribute("y2"), CultureInfo.InvariantCulture);
            lineData.End = new System.Windows.Point(endPointX, endPointY);
        }

        private static void WriteLineAttributes(XmlWriter writer, LineData lineData)
        {
            writer.WriteAttributeString("x1", lineData.Start.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y1", lineData.Start.Y.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("x2", lineData.End.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("y2", lineData.End.Y.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes a group as a g element holding each child in order. It recurses through
        /// GenerateData, so nested groups produce nested g elements. The group's own shape, if set,
        /// is written after the closing tag as a sibling, which is why the writer needs fragment
        /// conformance.
        /// </summary>
        private void GenerateCompositeSVGData(IDrawingData drawingData, XmlWriter writer)
        {
            CompositeShapeData compositeShapeData = (CompositeShapeData)drawingData;

            if (compositeShapeData != null)
            {
                writer.WriteStartElement(GDataName);

                foreach (IShapeData childShapeData in compositeShapeData.ChildShapeDatas)
                    GenerateData(writer, childShapeData);

                writer.WriteEndElement();

                if (compositeShapeData.ShapeData != null)
                    GenerateData(writer, compositeShapeData.ShapeData);

                writer.Flush();
            }
        }

        /// <summary>
        /// A top-level g is read to the end of the input, not only to its closing tag; a nested g
        /// stops at its own closing tag. Start elements seen while IsEmpty is false become children.
        /// After the g end tag, or when a top-level g itself was empty, the next start element
        /// becomes the own shape, and a later one replaces it. For
        /// &lt;g&gt;&lt;rect/&gt;&lt;line/&gt;&lt;/g&gt;&lt;circle/&gt;, rect and line become
        /// children and circle becomes the own shape.
        /// </summary>
        private CompositeShapeData GenerateCompositeShapeData(XmlReader xmlReader)
        {
            // Captures whether the element was written as <g/> before Read moves the reader past
            // it.
            bool IsEmpty = xmlReader.IsEmptyElement;
            int depth = xmlReader.Depth;
            CompositeShapeData compositeShapeData = new CompositeShapeData();
            while ((!IsEmpty || depth == 0) && xmlReader.Read())
            {
                if (xmlReader.IsStartElement())
                {
                    IShapeData childShapeData = GenerateShape(xmlReader);
                    if (IsEmpty)
                    {
                        compositeShapeData.ShapeData = childShapeData;
                    }
                    else
                    {
                        compositeShapeData.ChildShapeDatas.Add(childShapeData);
                    }
                }
                else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Depth == depth && xmlReader.Name.Equals(GDataName))
                {
                    IsEmpty = true;
                }
            }
            return compositeShapeData;
        }
    }
}
