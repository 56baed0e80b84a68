/*
 * Builds the symbols legend table for one floor sheet when the object is constructed, and exposes
 * it through LegendsTable, with Bound measuring it lazily. The constructor first selects the
 * project's device templates used on that floor, sorted by control category and then by model
 * number. If there are any, it creates the table with a symbol header and a description header and
 * adds one row per template. Shade rows are then appended whether or not any device rows exist; if
 * no table was made, one is created with a shade-only header. If the floor has no device templates
 * and the project has no drawn shades, LegendsTable stays null and Bound returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Export
{
   public class LegendTableDecorator
    {
        /// <summary>
        /// Suffix added to a model's base block name when the model has sensor coverage info, so
        /// sensor models get a separate legend block name.
        /// </summary>
        private const string LEGEND = "_LEGEND";
        private const string BLACKOUT_LEGEND = "BLACKOUT_LEGEND";
        private const string SHEER_LEGEND = "SHEER_LEGEND";
        private const string UNSPECIFIED_LEGEND = "UNSPECIFIED_LEGEND";
        private const string SHADECALLOUT_LEGEND = "ShadeCallout_Legend";

        /// <summary>
        /// Set by ResetInsertionPoint; nothing in this class reads it.
        /// </summary>
        public Point InsertionPoint { get; set; }

        private IEnumerable<DeviceTemplateReadOnly> deviceTemplates;
        private Bounds bound;
        private LegendPageProperties legendPageProperties;
        /// <summary>
        /// Computed from LegendsTable on the first read and cached. The table is fully built in the
        /// constructor, so the cached value matches the finished table. A null result is not
        /// cached, so while LegendsTable is null every read measures again and returns null again.
        /// </summary>
        public Bounds Bound
        {
            get
            {
                if (bound == null)
                {
                    bound = GetLegendTableBounds();
                }
                return bound;
            }
        }

        public IBelridorTable LegendsTable { get; private set; }

        /// <summary>
        /// The page properties must be stored before InitializeLegendsDrawable runs, because every
        /// header and cell style reads its margins, text heights and widths from them.
        /// </summary>
        public LegendTableDecorator(GraphicalSheet graphicalFloorPlan, LegendPageProperties pageProperties)
        {
            legendPageProperties = pageProperties;
            deviceTemplates = GetDeviceTemplateForFloor(graphicalFloorPlan);
            InitializeLegendsDrawable( );
        }

        /// <summary>
        /// The query is deferred, so the Any check and the foreach in InitializeLegendsDrawable
        /// each enumerate the project's templates again. The floor key is the sheet Id passed
        /// through Convert.ToUInt32, which throws if the Id cannot be converted. Templates whose
        /// use count on that floor is zero are left out.
        /// </summary>
        private IEnumerable<DeviceTemplateReadOnly> GetDeviceTemplateForFloor(GraphicalSheet graphicalFloorPlan)
        {
            var deviceTemplatesOnFloor = from item in Project.Fetch().ObservableDeviceTemplates
                                         where item.TemplateUsersCountOnFloors[Convert.ToUInt32(graphicalFloorPlan.Id)] != 0
                                         orderby DeviceTemplateReadOnly.GetControlCategorySortOrder(item.ModelInfo), item.ModelNumber
                                         select item;

            return deviceTemplatesOnFloor;
        }

        /// <summary>
        /// Stores the given coordinates as the new InsertionPoint.
        /// </summary>
        public void ResetInsertionPoint(Point insertionPoint)
        {
            var x = insertionPoint.X;
            var y = insertionPoint.Y;

            InsertionPoint = new Point(x, y);
        }

        /// <summary>
        /// When the floor has no device templates, no table or headers are created here, and
        /// AddDataRowForShades alone decides whether a table exists at all.
        /// </summary>
        private void InitializeLegendsDrawable()
        {
            if (deviceTemplates.Any())
            {

                // The title and header labels are upper-cased with the current culture through
                // ToUpper, while descriptions in CreateDataRowFor use ToUpperInvariant.
                LegendsTable = new BelridorTable(VisualIdManager.GetManager().GetString(I18NStringKey.SymbolsLegend).ToUpper());


                // This fixes two columns: the symbol column uses the fifteen-width setting and the
                // description column uses the thirty-width setting. Every data row added
                // afterwards supplies its cells in this order.
                LegendsTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(VisualId.Symbol).ToUpper(), legendPageProperties.LegendsTableHeaderWidthFifteen ));
                LegendsTable.AddHeader(GenerateHeader(VisualIdManager.GetManager().GetString(VisualId.Description).ToUpper(), legendPageProperties.LegendsTableHeaderWidthThirty));

                foreach (var legendItem in deviceTemplates)
                {
                    LegendsTable.AddDataRow(CreateDataRowFor(legendItem));
                }

            }

            AddDataRowForShades();
        }

        /// <summary>
        /// Adds the shade section only when the project has at least one drawn shade. Every row it
        /// adds holds two cells to match the two header columns: either a spanning first cell plus
        /// an empty second cell, or a symbol or heading cell followed by a text cell. The fabric
        /// and type checks run over all shade fixtures in the project and are not limited to the
        /// floor this table was built for.
        /// </summary>
        private void AddDataRowForShades()
        {
            FloorPlanShapeConfigurationManager shapeConfigurationManager = Singleton<FloorPlanShapeConfigurationManager>.Instance;
            Project project = Project.Fetch();
            // This instance is used only for the section-title row in the else branch. A new row
            // object is created before each later row, so rows never share a cell list.
            BelridorDataRow belridorDataRow = new BelridorDataRow();
            if (project.GetAllDrawnShades().Any())
            {
                // No device rows were added, so the table is created here. The shade title becomes
                // the first header, with rowSpan 1 and colSpan 2, and an empty second header keeps
                // the two-column width layout.
                if (LegendsTable == null)
                {
                    LegendsTable = new BelridorTable(VisualIdManager.GetManager().GetString(I18NStringKey.SymbolsLegend).ToUpper());
                    LegendsTable.AddHeader(GenerateHeader((VisualIdManager.GetManager().GetString(I18NStringKey.Shade)).ToUpper() + " " + VisualIdManager.GetManager().GetString(I18NStringKey.SymbolsLegend).ToUpper(), legendPageProperties.LegendsTableHeaderWidthFifteen, 1, 2));
                    LegendsTable.AddHeader(GenerateHeader("", legendPageProperties.LegendsTableHeaderWidthThirty));
                }
                else
                {
                    // Device rows already exist, so the shade title is added as a data row
                    // instead. Its first cell spans two columns and is styled like the data text.
                    belridorDataRow.AddCellData(new BelridorTableCellContent(CellContentType.String, (VisualIdManager.GetManager().GetString(I18NStringKey.Shade)).ToUpper() + " " + VisualIdManager.GetManager().GetString(I18NStringKey.SymbolsLegend).ToUpper(), new BelridorTableCellStyle()
                    {
                        HorizontalMargin = legendPageProperties.LegendsTableHorizontalMarginBetweenCellText,
                        VerticalMargin = legendPageProperties.LegendsTableVerticalMarginBetweenCellText,
                        TextHeight = legendPageProperties.LegendsTableDataTextHeight,
                        CellAlignment = TableCellAlignment.MiddleLeft,
                        Color = CellContentColor.Black,
                        CellHeight = double.NaN
                    }, 1, 2));
                    // The empty second cell uses GetCellContent, which applies the header text
                    // height.
                    belridorDataRow.AddCellData(GetCellContent(string.Empty, CellContentColor.Black));
                    LegendsTable.AddDataRow(belridorDataRow);
                }
                belridorDataRow = new BelridorDataRow();
                // The shade callout symbol row holds a block sized from the page properties, with
                // no image parameter and no style, spanning two columns. An empty text cell
                // follows it.
                belridorDataRow.AddCellData(new BelridorTableCellContent(CellContentType.Block, new BlockContent(SHADECALLOUT_LEGEND, new Bounds()
                {
                    Width = legendPageProperties.ShadeLegendShapeWidth,
                    Height = legendPageProperties.ShadeLegendShapeHeight
                }, SHADECALLOUT_LEGEND, (IControlCustomImageParam)null), (BelridorTableCellStyle)null, 1, 2));
                belridorDataRow.AddCellData(GetCellContent(string.Empty, CellContentColor.Black));
                LegendsTable.AddDataRow(belridorDataRow);
                // The wired and manual rows contain only text: a heading in the first column and
                // explanatory text in the second.
                if (project.HasWiredShades())
                {
                    belridorDataRow = new BelridorDataRow();
                    belridorDataRow.AddCellData(GetShadesSubHeadingText(I18NStringKey.WiredShadesStringKey));
                    belridorDataRow.AddCellData(GetShadesSubHeadingText(I18NStringKey.WiredShadesSubTextStringKey));
                    LegendsTable.AddDataRow(belridorDataRow);
                }
                if (project.HasManualShades())
                {
                    belridorDataRow = new BelridorDataRow();
                    belridorDataRow.AddCellData(GetShadesSubHeadingText(I18NStringKey.ManualShadeStringKey));
                    belridorDataRow.AddCellData(GetShadesSubHeadingText(I18NStringKey.ManualShadeSubTextStringKey));
                    LegendsTable.AddDataRow(belridorDataRow);
                }
                // A fabric row appears when at least one shade fixture with that fabric has a
                // fixture assignment whose parent, cast to ShadeSwitchLeg, reports the shade as
                // drawn. The cast throws InvalidCastException if a parent is of another type. The
                // swatch is a 50 by 15 rectangle filled with the fill colour configured for DXF
                // export of that fabric.
                if (project.GetShadeFixtures().OfType<ShadeFixture>().Any(shadeTemplate => shadeTemplate.Fabric == FabricType.Blackout && shadeTemplate.GetAllFixtureAssignments().Any(sfa => ((ShadeSwitchLeg)sfa.BelridorParent).IsShadeDrawn)))
                {
                    belridorDataRow = new BelridorDataRow();
                    ControlRectangleImageParam param = new ControlRectangleImageParam(shapeConfigurationManager.DXFExportBlackoutRollerShadeColorConfiguration.ColorName.FillColor.ToString(), new Rect(new System.Windows.Size()
                    {
                        Width = 50.0,
                        Height = 15.0
                    }));
                    belridorDataRow.AddCellData(GetShadesSubHeadingBlock(param, "BLACKOUT_LEGEND"));
                    belridorDataRow.AddCellData(GetShadesSubHeadingText(I18NStringKey.BlackOutStringKey));
                    LegendsTable.AddDataRow(belridorDataRow);
                }
                // Sheer fabric uses the same test and swatch size as blackout, with the sheer
                // export colour.
                if (project.GetShadeFixtures().OfType<ShadeFixture>().Any(shadeTemplate => shadeTemplate.Fabric == FabricType.SheerShade && shadeTemplate.GetAllFixtureAssignments().Any(sfa => ((ShadeSwitchLeg)sfa.BelridorParent).IsShadeDrawn)))
                {
                    belridorDataRow = new BelridorDataRow();
                    ControlRectangleImageParam param = new ControlRectangleImageParam(shapeConfigurationManager.DXFExportSheerRollerShadeColorConfiguration.ColorName.FillColor.ToString(), new Rect(new System.Windows.Size()
                    {
                        Width = 50.0,
                        Height = 15.0
                    }));
                    belridorDataRow.AddCellData(GetShadesSubHeadingBlock(param, "SHEER_LEGEND"));
                    belridorDataRow.AddCellData(GetShadesSubHeadingText(I18NStringKey.SheerFabricStringKey));
                    LegendsTable.AddDataRow(belridorDataRow);
                }
                // Fixtures whose fabric is NotSpecified get their own row, filled with the default
                // shade export colour.
                if (project.GetShadeFixtures().OfType<ShadeFixture>().Any(shadeTemplate => shadeTemplate.Fabric == FabricType.NotSpecified && shadeTemplate.GetAllFixtureAssignments().Any(sfa => ((ShadeSwitchLeg)sfa.BelridorParent).IsShadeDrawn)))
                {
                    belridorDataRow = new BelridorDataRow();
                    ControlRectangleImageParam param = new ControlRectangleImageParam(shapeConfigurationManager.DXFExportDefaultShadeColorConfiguration.ColorName.FillColor.ToString(), new Rect(new System.Windows.Size()
                    {
                        Width = 50.0,
                        Height = 15.0
                    }));
                    belridorDataRow.AddCellData(GetShadesSubHeadingBlock(param, "UNSPECIFIED_LEGEND"));
                    belridorDataRow.AddCellData(GetShadesSubHeadingText(I18NStringKey.DefaultLightStringKey));
                    LegendsTable.AddDataRow(belridorDataRow);
                }
                // The roller and drapery rows test the shade type rather than the fabric, so a
                // single fixture can produce both a fabric row and a type row. The roller swatch
                // is filled gray.
                if (project.GetShadeFixtures().OfType<ShadeFixture>().Any(shadeTemplate => shadeTemplate.ShadeType.IsRollerShade() && shadeTemplate.GetAllFixtureAssignments().Any(sfa => ((ShadeSwitchLeg)sfa.BelridorParent).IsShadeDrawn)))
                {
                    belridorDataRow = new BelridorDataRow();
                    ControlRectangleImageParam param = new ControlRectangleImageParam(Colors.Gray.ToString(), new Rect(new System.Windows.Size()
                    {
                        Width = 50.0,
                        Height = 15.0
                    }));
                    belridorDataRow.AddCellData(GetShadesSubHeadingBlock(param, "ROLLAR_LEGEND"));
                    belridorDataRow.AddCellData(GetShadesSubHeadingText(I18NStringKey.RollerStringKey));
                    LegendsTable.AddDataRow(belridorDataRow);
                }
                // The drapery row is added when any drawn fixture's shade type is an Alena drapery
                // type.
                if (project.GetShadeFixtures().OfType<ShadeFixture>().Any(shadeTemplate => shadeTemplate.ShadeType.IsAlenaDraperyShade() && shadeTemplate.GetAllFixtureAssignments().Any(sfa => ((ShadeSwitchLeg)sfa.BelridorParent).IsShadeDrawn)))
                {
                    belridorDataRow = new BelridorDataRow();
                    ControlRectangleImageParam param = new ControlRectangleImageParam(Colors.Gray.ToString(), new Rect(new System.Windows.Size()
                    {
                        Width = 50.0,
                        Height = 15.0
                    }));
                    belridorDataRow.AddCellData(GetShadesSubHeadingBlock(null, "DRAPERY_LEGEND"));
                    belridorDataRow.AddCellData(GetShadesSubHeadingText(I18NStringKey.AlenaDraperyStringKey));
                    LegendsTable.AddDataRow(belridorDataRow);
                }
            }
        }

        /// <summary>
        /// Text cell in the data text height, black and middle-left aligned. It is used for both
        /// the shade headings and their explanatory text.
        /// </summary>
        private BelridorTableCellContent GetShadesSubHeadingText(I18NStringKey stringKey)
        {
            return new BelridorTableCellContent(CellContentType.String, VisualIdManager.GetManager().GetString(stringKey), new BelridorTableCellStyle()
            {
                HorizontalMargin = legendPageProperties.LegendsTableHorizontalMarginBetweenCellText,
                VerticalMargin = legendPageProperties.LegendsTableVerticalMarginBetweenCellText,
                TextHeight = legendPageProperties.LegendsTableDataTextHeight,
                CellAlignment = TableCellAlignment.MiddleLeft,
                Color = CellContentColor.Black,
                CellHeight = double.NaN
            });
        }

        /// <summary>
        /// Block cell with fixed 50 by 15 bounds, the same size as the swatch rectangles. blockName
        /// is passed as both the block's first and third arguments, and no cell style is given.
        /// </summary>
        private BelridorTableCellContent GetShadesSubHeadingBlock(IControlCustomImageParam param, string blockName)
        {
            return new BelridorTableCellContent(CellContentType.Block, new BlockContent(blockName, new Bounds()
            {
                Width = 50.0,
                Height = 15.0
            }, blockName, param), (BelridorTableCellStyle)null);
        }

        /// <summary>
        /// Builds a two-cell row: a symbol block followed by the description text. Custom control
        /// templates take the block name from the full model number, and the size and image from
        /// their custom control parameter. All other templates use the icon image name and the size
        /// of the template's canvas image.
        /// </summary>
        private BelridorDataRow CreateDataRowFor(DeviceTemplateReadOnly legendItem)
        {
            var dataRow = new BelridorDataRow();

            if (legendItem is CustomControlDeviceTemplate)
            {
                // The custom control parameter is read without a null check, and its Bounds supply
                // the symbol's width and height.
                var customControlParameter = ((CustomControlDeviceTemplate)legendItem).DeviceTemplateParameters.GetProperty<IControlCustomImageParam>(Parameter.CustomControlData);
                dataRow.AddCellData(new BelridorTableCellContent(CellContentType.Block,
                                                   new BlockContent(((CustomControlDeviceTemplate)legendItem).GetFullBelridorModelNumber(),
                                                                        new Bounds()
                                                                        {
                                                                            Width = customControlParameter.Bounds.Width,
                                                                            Height = customControlParameter.Bounds.Height
                                                                        },
                                                                       legendItem.ModelInfo.BelridorModelNumberBase,
                                                                       customControlParameter), (BelridorTableCellStyle)null
                                                                )
                                                               );
            }

            else
            {
                // Chooses the third BlockContent argument: the model base name by default, the
                // base name with the legend suffix for models with sensor coverage, or the icon
                // image name for a MyRoom processor enclosure. The sensor check runs first, so a
                // model matching both cases gets the suffixed name.
                string basename = legendItem.ModelInfo.BelridorModelNumberBase;

                if (legendItem.ModelInfo.SensorCoverageInfos.Any())
                {
                    basename += LEGEND;
                }
                else if (legendItem.ModelInfo.EnclosureInfo != null && legendItem.ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
                {
                    basename = legendItem.ModelInfo.GetImageName(ImageType.IconImage);
                }

                dataRow.AddCellData(new BelridorTableCellContent(CellContentType.Block,
                                                               new BlockContent(legendItem.ModelInfo.GetImageName(ImageType.IconImage),
                                                                              new Bounds()
                                                                              {
                                                                                  Width = legendItem.CanvasImage.Width,
                                                                                  Height = legendItem.CanvasImage.Height
                                                                              },
                                                                              basename), (BelridorTableCellStyle)null
                                                                )
                                                            );
            }

            // Description cell text: line breaks are removed, the text is upper-cased with the
            // invariant culture, and the model number, passed through GetValidBlockName, follows
            // in parentheses. For example, "Wall" + NewLine + "Dimmer" becomes "WALLDIMMER (" plus
            // the cleaned model number and ")".
            dataRow.AddCellData(new BelridorTableCellContent(CellContentType.String,
                $"{legendItem.Description.Replace(Environment.NewLine, string.Empty).ToUpperInvariant()} ({DxfReportUtility.GetValidBlockName(legendItem.ModelNumber)})",
                new BelridorTableCellStyle()
                {
                    HorizontalMargin = legendPageProperties.LegendsTableHorizontalMarginBetweenCellText,
                    VerticalMargin = legendPageProperties.LegendsTableVerticalMarginBetweenCellText,
                    TextHeight = legendPageProperties.LegendsTableDataTextHeight,
                    CellAlignment = TableCellAlignment.MiddleLeft,
                    Color = CellContentColor.Black,
                    CellHeight = double.NaN
                }));

            return dataRow;
        }

        #region Helper methods

        /// <summary>
        /// Measurement is done by DxfDrawFactory using the configured legend table width. When no
        /// table exists, null is returned.
        /// </summary>
        private Bounds GetLegendTableBounds()
        {
            Bounds bounds = null;
            if (LegendsTable != null)
            {
                bounds = DxfDrawFactory.GetInstance().GetBoundsOfDxfTable(LegendsTable, legendPageProperties.LegendsTableWidth, TableStyle.LegendTable);
            }
            return bounds;
        }

        /// <summary>
        /// Uses the header text height rather than the data text height, with the colour supplied
        /// by the caller. Here it only fills the empty second cells.
        /// </summary>
        private BelridorTableCellContent GetCellContent(string content, CellContentColor contentColor)
        {
            return new BelridorTableCellContent(CellContentType.String, content, new BelridorTableCellStyle()
            {
                HorizontalMargin = legendPageProperties.LegendsTableHorizontalMarginBetweenCellText,
                VerticalMargin = legendPageProperties.LegendsTableVerticalMarginBetweenCellText,
                TextHeight = legendPageProperties.LegendsTableHeaderTextHeight,
                CellAlignment = TableCellAlignment.MiddleLeft,
                Color = contentColor,
                CellHeight = double.NaN
            });
        }

        /// <summary>
        /// rowSpan and colSpan default to 1. The shade-only title header passes 1 and 2 so that it
        /// spans both columns.
        /// </summary>
        private BelridorHeader GenerateHeader(string headerText, double headerWidth, int rowSpan = 1,  int colSpan = 1)
        {
            return new BelridorHeader(CellContentType.String,
                                        headerText,
                                        new BelridorTableCellStyle()
                                        {
                                            HorizontalMargin = legendPageProperties.LegendsTableHorizontalMarginBetweenCellText,
                                            VerticalMargin = legendPageProperties.LegendsTableVerticalMarginBetweenCellText,
                                            TextHeight = legendPageProperties.LegendsTableHeaderTextHeight,
                                            CellAlignment = TableCellAlignment.MiddleLeft,
                                            Color = CellContentColor.Black,
                                            CellHeight = double.NaN
                                        },
                                        headerWidth, rowSpan, colSpan
                                   );
        }
        #endregion Helper methods
    }
}
