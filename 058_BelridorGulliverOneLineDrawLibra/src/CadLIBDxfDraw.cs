/*
 * Builds and edits CAD page models for one-line diagrams: it reads catalog drawings into a shared
 * static cache, clones named blocks from them into page models, fills text placeholders, and adds
 * inserts, connection polylines, hatched shapes, text, tables and images. A page model holds
 * either one DxfModel or a list of page components whose last entry is usually the model that gets
 * drawn into, so most methods first resolve which DxfModel to use. Connection lines go through a
 * reduction pass that records every drawn horizontal or vertical segment on the page or component,
 * so later connections skip or trim segments that overlap earlier ones. Measuring helpers build
 * scratch models, insert a clone of the block and read its bounds. Rendering turns a model into
 * WPF Path objects or draws it with GDI, and export calls go to the export handler.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using WW.Cad.Base;
using WW.Cad.Drawing;
using WW.Cad.Drawing.GDI;
using WW.Cad.Drawing.Wpf;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Drawing;
using WW.Math;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using BelridorCommonI18N = Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary.Cadlib;
using Belridor.Gulliver.OneLineDrawLibrary.Catalog;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Line2D = Belridor.Gulliver.OneLineDrawLibrary.Interfaces.Line2D;
using Path = System.Windows.Shapes.Path;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
   public class CadLIBDxfDraw : IDxfDraw, IDisposable
   {
      /// <summary>
      /// Parsed catalog drawings keyed by "group-key". The dictionary is static, so every instance
      /// shares it, and disposing any instance clears it for all of them.
      /// </summary>
      private static ConcurrentDictionary<string, IDxfPageModel> modelCache = new ConcurrentDictionary<string, IDxfPageModel>();
      private const DxfVersion SupportedDxfVersion = DxfVersion.Dxf21;
      /// <summary>
      /// Static lock that serializes the WPF path rendering across all instances.
      /// </summary>
      private static object lockObject = new object();
      private bool isDisposed;

      public CadLIBDxfDraw()
      {
      }

      /// <summary>
      /// Passes the whole page list to the export handler, which writes the PDF.
      /// </summary>
      internal void ExportPDF(IList<IDxfPageModel> pageModelList, string path)
      {
         CadlibExportHandler.ExportPDF(pageModelList, path);
      }

      internal void ExportPDF(IDxfPageModel model, string path)
      {
         CadlibExportHandler.ExportPDF(model, path);
      }

      /// <summary>
      /// Loads a catalog drawing once and then serves it from the cache. The group and key are
      /// joined with a hyphen, so group "Default" and key "Motors" are cached under
      /// "Default-Motors". Every block lookup in this class reads group "Default".
      /// </summary>
      public IDxfPageModel ReadModel(string groupName, string key)
      {
         string cacheKey = $"{groupName}-{key}";

         // A missing stream returns null without storing anything in the cache, so a later call
         // for the same key tries the catalog again.
         if (!modelCache.ContainsKey(cacheKey))
         {
            Stream stream = CatalogManager.Instance.GetCatalogItem(groupName, key);

            if (stream == null)
            {
               return null;
            }

            // The catalog decides whether the item is DWG or DXF. Either way the parsed model is
            // wrapped as page number 0 and the stream is closed once it has been read.
            if (CatalogManager.Instance.IsDWGFile(groupName, key))
            {
               modelCache[cacheKey] = new DxfPageModel(DwgReader.Read(stream), 0);
            }
            else
            {
               modelCache[cacheKey] = new DxfPageModel(DxfReader.Read(stream), 0);
            }

            stream.Close();
         }

         return modelCache[cacheKey];
      }

      /// <summary>
      /// Returns the names of every block in the cached catalog drawing, including any layout or
      /// internal blocks the model keeps. The list is empty when the catalog item is missing or its
      /// model is not a DxfModel.
      /// </summary>
      public IList<string> GetAllBlockNames(string groupName, string catalogKey)
      {
         List<string> blockNames = new List<string>();
         IDxfPageModel page = ReadModel(groupName, catalogKey);

         if (page != null && page.Model != null)
         {
            DxfModel model = page.Model as DxfModel;

            if (model is not null)
            {
               foreach (DxfBlock item in model.Blocks)
               {
                  blockNames.Add(item.Name);
               }
            }
         }

         return blockNames;
      }

      /// <summary>
      /// Writes one DXF per page, using the callback to name each page's file.
      /// </summary>
      public void ExportDxf(IList<IDxfPageModel> modelList, string path, Func<int, string> getFileNameForPage)
      {
         CadlibExportHandler.ExportDxf(modelList, path, getFileNameForPage);
      }

      /// <summary>
      /// Combines the pages into a single DXF through the export handler and reports progress
      /// through the optional callback.
      /// </summary>
      public void ExportMergedDxf(IList<IDxfPageModel> modelList, string path, Func<int, string> getFileNameForPage, ExportParameters exportParameters, Action<Infrastructure.ProgressNotifier.ProgressEventArgs> progressCallback = null)
      {
         CadlibExportHandler.ExportMergedDxf(modelList, path, getFileNameForPage, exportParameters, progressCallback);
      }

      public void ExportDxf(IDxfPageModel model, string path, Size vPortSize)
      {
         CadlibExportHandler.ExportDxf(model, path, vPortSize);
      }

      public void ExportDxf(IDxfPageModel model, string path)
      {
         CadlibExportHandler.ExportDxf(model, path);
      }

      /// <summary>
      /// Runs the CAD library's model repair, only when the page holds a single DxfModel. Pages
      /// backed by a component list are left alone.
      /// </summary>
      public void Repair(IDxfPageModel pageModel)
      {
         if (pageModel != null && pageModel.Model is DxfModel)
         {
            (pageModel.Model as DxfModel).Repair(null);
         }
      }

      public IDxfPageModel CreatePageModel()
      {
         return CreatePageModel(MeasurementUnit.Undefined);
      }

      /// <summary>
      /// Builds an empty DXF model and wraps it as page 1. Insertion units and linear unit format
      /// are written to the header only when a unit is given, so with Undefined the header keeps
      /// the library defaults.
      /// </summary>
      public IDxfPageModel CreatePageModel(MeasurementUnit drawingUnit)
      {
         DxfModel newModel = new DxfModel(new DxfModel(DxfVersion.Dxf21));

         if (drawingUnit != MeasurementUnit.Undefined)
         {
            newModel.Header.InsUnits = drawingUnit.GetDXFDrawingUnit();
            newModel.Header.LinearUnitFormat = drawingUnit.GetDXFLinearUnitFormat();
         }

         return new DxfPageModel(newModel, 1, drawingUnit);
      }

      /// <summary>
      /// Builds a page from one catalog page block. The block is cloned into a fresh model with its
      /// text placeholders filled and inserted once, with no insertion point given.
      /// </summary>
      public IDxfPageModel GetDxfPageModel(string catalogKey, string pageBlockKey, IList<OneLineTextReplacementPlaceHolder> textPlaceholders, int pageNumber, bool addMultiplePageComponents)
      {
         DxfModel model = new DxfModel(DxfVersion.Dxf21);
         model.Header.LimitsMax = new Point2D(12, 9);
         DxfInsert insert = new DxfInsert(GetDxfBlock_Internal(catalogKey, pageBlockKey, model, textPlaceholders));
         model.Entities.Add(insert);

         // These layers only exist in the fresh model if cloning the page block brought them in,
         // so each one is hidden only when it is present.
         if (model.Layers.Contains("PaperSize"))
         {
            model.Layers["PaperSize"].Enabled = false;
         }

         if (model.Layers.Contains("Grid"))
         {
            model.Layers["Grid"].Enabled = false;
         }

         IDxfPageModel page = null;

         // With multiple page components the model becomes the first entry of a component list, so
         // later drawing calls that use the last component add to it or append further models.
         if (addMultiplePageComponents)
         {
            IList<IDxfPageComponent> components = new List<IDxfPageComponent>();
            components.Add(new DxfPageComponent(model));
            page = new DxfPageModel(components, pageNumber);
         }
         else
         {
            page = new DxfPageModel(model, pageNumber);
         }

         return page;
      }

      /// <summary>
      /// Maps each attribute tag in the block to the first alignment point of its definition, in
      /// block coordinates. When a tag appears twice, the first definition wins and later ones are
      /// ignored.
      /// </summary>
      public IDictionary<string, Point> ReadBlockPointData(IDxfPageComponent blockComponent)
      {
         DxfBlock block = blockComponent.Component as DxfBlock;
         var attributeValueData = new ThreadSafeDictionary<string, Point>();

         if (block != null && block.Entities != null)
         {
            foreach (DxfAttributeDefinition item in block.Entities.Where(en => en is DxfAttributeDefinition))
            {
               if (!attributeValueData.ContainsKey(item.TagString))
               {
                  attributeValueData.Add(item.TagString, new Point(item.AlignmentPoint1.X, item.AlignmentPoint1.Y));
               }
            }
         }

         return attributeValueData;
      }

      /// <summary>
      /// Adds the attribute tags of blocks nested one level deep inside the component's block. A
      /// new tag takes the definition's alignment point. A tag already present has that point added
      /// to it: (1,2) plus a definition at (3,4) becomes (4,6). The nested insert's own position is
      /// not part of this sum.
      /// </summary>
      public void AppendSubComponentPointData(IDxfPageComponent blockComponent, IDictionary<string, Point> attributeData)
      {
         DxfBlock block = blockComponent.Component as DxfBlock;

         if (block != null && block.Entities != null)
         {
            foreach (DxfEntity entity in block.Entities.Where(en => en is DxfInsert))
            {
               foreach (DxfAttributeDefinition item in (entity as DxfInsert).Block.Entities.Where(en => en is DxfAttributeDefinition))
               {
                  if (!attributeData.ContainsKey(item.TagString))
                  {
                     attributeData.Add(item.TagString, new Point(item.AlignmentPoint1.X, item.AlignmentPoint1.Y));
                  }
                  else
                  {
                     attributeData[item.TagString] = new Point(attributeData[item.TagString].X + item.AlignmentPoint1.X, attributeData[item.TagString].Y + item.AlignmentPoint1.Y);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Inserts the component's block into the page's DxfModel, with no insertion point given. The
      /// page must hold a DxfModel, because a component-list page makes the cast yield null.
      /// </summary>
      public void AddPageComponentToPage(IDxfPageModel page, IDxfPageComponent pageComponent, ScaleFactor scaleFactor = null)
      {
         DxfInsert insert = new DxfInsert(pageComponent.Component as DxfBlock);
         ((page.Model as DxfModel).Entities).Add(insert);

         if (scaleFactor is not null)
         {
            Scale(insert, scaleFactor);
         }
      }

      /// <summary>
      /// Turns a layer on or off only when the model already has it. An unknown name is silently
      /// ignored.
      /// </summary>
      public void SetLayerState(IDxfPageModel pageModel, string layerName, bool isEnabled)
      {
         DxfModel model = (DxfModel)(pageModel.Model);

         if (model.Layers.Count > 0 && model.Layers.Keys.Contains(layerName))
         {
            model.Layers[layerName].Enabled = isEnabled;
         }
      }

      /// <summary>
      /// The hatch handler draws the filled shape into the component's block. The length, width,
      /// angle and origin position are interpreted there.
      /// </summary>
      public void AddRectangleHatchToBlock(IDxfPageModel model, IDxfPageComponent pageComponent, double length, double width, double clippingAngle, DxfBlockBasepointPositon originPosition, Point startingPosition, Color color, string layerName = null)
      {
         CadlibEntityDrawHandler.AddRectangleHatchToBlock(model, pageComponent, length, width, clippingAngle, originPosition, startingPosition, color, layerName);
      }

      public void AddCircleHatchToBlock(IDxfPageModel model, IDxfPageComponent pageComponent, double radius, Point centre, Color color, string layerName = null)
      {
         CadlibEntityDrawHandler.AddCircleHatchToBlock(model, pageComponent, radius, centre, color, layerName);
      }

      public void AddSectorHatchToBlock(IDxfPageModel model, IDxfPageComponent pageComponent, double radius, double startAngle, double endAngle, Point startingPosition, Color color, string layerName = null)
      {
         CadlibEntityDrawHandler.AddSectorHatchToBlock(model, pageComponent, radius, startAngle, endAngle, startingPosition, color, layerName);
      }

      /// <summary>
      /// The handler builds the hatch entities. They are added only when the page holds a single
      /// DxfModel, so on a component-list page the hatch is built but never placed.
      /// </summary>
      public void DrawPolygonHatch(IDxfPageModel model, IList<Point> points, System.Windows.Media.Color color, DxfLayerInfo layerInfo = null)
      {
         DxfEntityCollection entitiesCollection = CadlibEntityDrawHandler.CreatePolygonHatchEntity(model, points, color, layerInfo);
         DxfModel dxfModel = model.Model as DxfModel;

         if (dxfModel != null)
         {
            foreach (var entity in entitiesCollection)
            {
               dxfModel.Entities.Add(entity);
            }
         }
      }

      /// <summary>
      /// Inserts the component's block at the point, with no layer, rotation, scale or attributes.
      /// </summary>
      public void InsertComponentInPageModel(IDxfPageComponent componentToInsert, IDxfPageModel pageModel, Point insertionPoint)
      {
         InsertBlock(pageModel, componentToInsert.Component as DxfBlock, insertionPoint, null, null, null, null);
      }

      public void InsertComponentInPageModel(IDxfPageComponent componentToInsert, IDxfPageModel pageModel, Point insertionPoint, string layerName, double? rotationAngle, ScaleFactor scaleFactor)
      {
         InsertBlock(pageModel, componentToInsert.Component as DxfBlock, insertionPoint, layerName, rotationAngle, scaleFactor, null);
      }

      /// <summary>
      /// With an attribute mapping, each key is matched to an attribute definition tag in the
      /// block, and its value becomes that attribute's text on the insert.
      /// </summary>
      public void InsertComponentInPageModel(IDxfPageComponent componentToInsert, IDxfPageModel pageModel, Point insertionPoint, string layerName, double? rotationAngle, ScaleFactor scaleFactor, IDictionary<string, string> attributeMapping)
      {
         InsertBlock(pageModel, componentToInsert.Component as DxfBlock, insertionPoint, layerName, rotationAngle, scaleFactor, attributeMapping);
      }

      /// <summary>
      /// Copies every top-level entity from one page model into another. Both pages must hold
      /// DxfModels. The clone context copies over referenced layers, styles and blocks that the
      /// target lacks.
      /// </summary>
      public void InsertPageModelEntitiesInPageModel(IDxfPageModel sourcePageModel, IDxfPageModel targetPageModel)
      {
         DxfModel sourceModel = sourcePageModel.Model as DxfModel;
         DxfModel targetModel = targetPageModel.Model as DxfModel;

         CloneContext cloneContext = new CloneContext(sourceModel, targetModel, ReferenceResolutionType.CloneMissing);
         foreach (DxfEntity entity in sourceModel.Entities)
         {
            try
            {
               DxfEntity newEntity = null;

               // Block inserts get special handling. A block whose name already exists in the
               // target is reused as it is, so a different source block with the same name is
               // never copied. Otherwise the block is cloned and added.
               if (entity.EntityType == "INSERT")
               {
                  DxfBlock block = null;
                  DxfInsert blockEntity = (DxfInsert)entity;
                  DxfBlock oldBlock = blockEntity.Block;

                  if (oldBlock is not null)
                  {
                     if (!targetModel.Blocks.Contains(oldBlock.Name))
                     {
                        block = (DxfBlock)blockEntity.Block.Clone(cloneContext);
                        try
                        {
                           // A failed reference resolution is ignored and the partly resolved
                           // block is still added to the target.
                           cloneContext.ResolveReferences();
                        }
                        catch
                        {
                        }

                        targetModel.Blocks.Add(block);
                     }
                     else
                     {
                        block = targetModel.GetBlockWithName(oldBlock.Name);
                     }

                     // The new insert takes only the insertion point and scale factor from the
                     // source insert. Rotation, layer and attribute values of the source insert
                     // are not copied here.
                     newEntity = new DxfInsert(block, blockEntity.InsertionPoint);
                     ((DxfInsert)newEntity).ScaleFactor = blockEntity.ScaleFactor;
                  }
                  else
                  {
                     newEntity = (DxfEntity)entity.Clone(cloneContext);
                  }
               }
               else
               {
                  newEntity = (DxfEntity)entity.Clone(cloneContext);
               }

               if (newEntity is not null)
               {
                  targetModel.Entities.Add(newEntity);
               }
            }
            catch
            {
            }
         }
      }

      /// <summary>
      /// Clones a catalog block into the page and inserts it at the point. On a component-list page
      /// each call creates a new DxfModel and appends it as a component, so the insert lands in
      /// that new model. The block's layer and its placeholder text are applied while cloning.
      /// </summary>
      public void InsertBlock(IDxfPageModel pageModel, string catalogKey, string blockName, Point point, IList<OneLineTextReplacementPlaceHolder> textPlaceholders, ScaleFactor scaleFactor, DxfLayerInfo dxfLayerInfo)
      {
         DxfModel model = null;

         if (pageModel.Model is DxfModel)
         {
            model = (DxfModel)pageModel.Model;
         }
         else if (pageModel.Model is IList<IDxfPageComponent>)
         {
            model = new DxfModel(DxfVersion.Dxf21);
            (pageModel.Model as IList<IDxfPageComponent>).Add(new DxfPageComponent(model));
         }

         var block = GetDxfBlock_Internal(catalogKey, blockName, model, textPlaceholders, dxfLayerInfo);
         // A missing scale factor is replaced by a default-constructed ScaleFactor, so the
         // insert's scale is always set explicitly.
         var localScaleFactor = scaleFactor is not null ? scaleFactor : new ScaleFactor();

         DxfInsert insert = new DxfInsert(block, point.ToPoint3D());
         Scale(insert, localScaleFactor);
         model.Entities.Add(insert);
      }

      public void InsertBlock(IDxfPageModel pageModel, string catalogKey, string blockName, Point point, IList<OneLineTextReplacementPlaceHolder> textPlaceholders)
      {
         InsertBlock(pageModel, catalogKey, blockName, point, textPlaceholders, null, null);
      }

      /// <summary>
      /// Clones a catalog block, with placeholders filled and a GUID-suffixed name, into the page's
      /// model and returns it as a component without inserting it. On a component-list page the
      /// last component's model is the target and must be a DxfModel.
      /// </summary>
      public IDxfPageComponent GetDxfBlock(string catalogKey, string blockName, IDxfPageModel model, IList<OneLineTextReplacementPlaceHolder> textPlaceholders, DxfLayerInfo dxfLayerInfo = null, IDxfConfigurationProvider dxfConfiguration = null)
      {
         DxfModel destModel = null;

         if (model.Model is DxfModel)
         {
            destModel = (DxfModel)model.Model;
         }
         else if (model.Model is IList<IDxfPageComponent>)
         {
            destModel = (DxfModel)(model.Model as IList<IDxfPageComponent>).Last().Component;
         }

         var block = GetDxfBlock_Internal(catalogKey, blockName, destModel, textPlaceholders, dxfLayerInfo, dxfConfiguration);
         return new DxfPageComponent(block);
      }

      /// <summary>
      /// Uses the state-qualified block name when the block info has a state that was found.
      /// Otherwise it uses the plain block name.
      /// </summary>
      public IDxfPageComponent GetDxfBlock(ReportBlockInfo blockInfo, IDxfPageModel model, IList<OneLineTextReplacementPlaceHolder> textPlaceholders, DxfLayerInfo dxfLayerInfo, IDxfConfigurationProvider dxfConfiguration = null)
      {
         return GetDxfBlock(blockInfo.CatalogName, GetActualBlockName(blockInfo), model, textPlaceholders, dxfLayerInfo, dxfConfiguration);
      }

      /// <summary>
      /// Returns a block that can be referenced from many inserts. When the target model already
      /// has a block named blockNameInReport, or the actual block name if none is given, that block
      /// is reused and marked as referenced. Otherwise the catalog block is cloned in under that
      /// name, without text replacement and without a GUID suffix.
      /// </summary>
      public IDxfPageComponent GetDxfBlockReference(IDxfPageModel model, ReportBlockInfo blockInfo, string blockNameInReport = null, bool useDummyBlock = true, IDxfConfigurationProvider dxfConfiguration = null)
      {
         var catalogKey = blockInfo.CatalogName;
         var blockName = GetActualBlockName(blockInfo);
         DxfModel destModel = null;
         DxfBlock block = null;
         bool isReferencedBlock = false;

         if (model.Model is DxfModel)
         {
            destModel = (DxfModel)model.Model;
         }
         else if (model.Model is IList<IDxfPageComponent>)
         {
            var components = model.Model as IList<IDxfPageComponent>;
            destModel = (DxfModel)components.Last().Component;
         }

         var localBlockName = string.IsNullOrEmpty(blockNameInReport) ? blockName : blockNameInReport;
         if (destModel.Blocks.Count < 1 || !destModel.Blocks.Keys.Contains(localBlockName))
         {
            var cloneContext = new CloneContext(ReadModel("Default", catalogKey).Model as DxfModel, destModel, ReferenceResolutionType.CloneMissing);
            block = GetDxfBlock(catalogKey, blockName, cloneContext, dxfConfiguration);

            // When the catalog has no such block, the placeholder block from the same catalog
            // stands in under the requested name. With useDummyBlock false the block stays null.
            if (block is null && useDummyBlock)
            {
               block = GetDummyBlockReference(catalogKey, blockName, block, cloneContext);
            }

            if (block is not null && !string.IsNullOrEmpty(blockNameInReport))
            {
               block.Name = blockNameInReport;
            }

            if (block is not null)
            {
               destModel.Blocks.Add(block);
            }

            // Applies the configured enabled state to each kept layer that now exists in the
            // target model. Layers not in the list keep their current state.
            if (dxfConfiguration is not null && dxfConfiguration.LayersToKeep is not null)
            {
               dxfConfiguration.LayersToKeep.ForEach(layerInfo =>
               {
                  if (destModel.Layers.TryGetValue(layerInfo.LayerName, out DxfLayer layerForConfiguration))
                  {
                     layerForConfiguration.Enabled = layerInfo.IsEnabled;
                  }
               });
            }
         }
         else
         {
            block = destModel.Blocks[localBlockName];
            isReferencedBlock = true;
         }

         return new DxfPageComponent(block, isReferencedBlock);
      }

      /// <summary>
      /// Clones the catalog's placeholder block and renames it to the requested block name, so
      /// callers can treat it as the missing block. The incoming block argument is overwritten.
      /// </summary>
      private DxfBlock GetDummyBlockReference(string catalogKey, string blockName, DxfBlock block, CloneContext cloneContext)
      {
         block = GetDxfBlock(catalogKey, "PlaceholderBlockGangable", cloneContext, null);
         block.Name = blockName;
         return block;
      }

      /// <summary>
      /// Returns a block holding one image at the origin, creating it once per block name in the
      /// page's DxfModel. Later calls with the same name return the existing block, even if the
      /// path or size differ.
      /// </summary>
      public IDxfPageComponent GetDxfImageBlockReference(string imagePath, IDxfPageModel pageModel, string blockName, Size size, Size? defaultPixelSize)
      {
         DxfModel model = (DxfModel)pageModel.Model;
         DxfBlock topBlock;

         if (model.Blocks.Count < 1 || !model.Blocks.Keys.Contains(blockName))
         {
            topBlock = new DxfBlock(blockName);
            model.Blocks.Add(topBlock);

            DxfImageDef imageDef = new DxfImageDef(model);
            // Only the file name is stored, not the directory, so the image must be found next to
            // the drawing or on the viewer's search path. Without a default pixel size it falls
            // back to 1 by 1.
            imageDef.Filename = System.IO.Path.GetFileName(imagePath);
            imageDef.Size = new WW.Math.Size2D(size.Width, size.Height);
            if (defaultPixelSize.HasValue)
            {
               imageDef.DefaultPixelSize = new WW.Math.Size2D(defaultPixelSize.Value.Width, defaultPixelSize.Value.Height);
            }
            else
            {
               imageDef.DefaultPixelSize = new WW.Math.Size2D(1, 1);
            }

            imageDef.ImageIsLoaded = true;
            model.Images.Add(imageDef);

            DxfImage image = new DxfImage();
            image.ImageDef = imageDef;
            image.InsertionPoint = new Point3D(0, 0, 0);
            image.ImageDisplayFlags = ImageDisplayFlags.ShowImage;
            image.SetDefaultBoundaryVertices();

            topBlock.Entities.Add(image);
         }
         else
         {
            topBlock = model.Blocks[blockName];
         }

         return new DxfPageComponent(topBlock);
      }

      /// <summary>
      /// Returns an empty block that other components can be inserted into. Without
      /// isBlockReference, every call creates a fresh block named "name_&lt;guid&gt;". With it, an
      /// existing block of that exact name is reused and marked as referenced, or else a new block
      /// is created under the plain name.
      /// </summary>
      public IDxfPageComponent GetContainerDxfPageComponent(string blockName, IDxfPageModel pageModel, bool isBlockReference = false)
      {
         DxfModel model = null;
         DxfBlock block = null;
         bool isReferencedBlock = false;

         if (pageModel.Model is DxfModel)
         {
            model = (DxfModel)pageModel.Model;
         }
         else if (pageModel.Model is IList<IDxfPageComponent>)
         {
            model = (DxfModel)(pageModel.Model as IList<IDxfPageComponent>).Last().Component;
         }

         if (!isBlockReference || (model.Blocks.Count < 1 || !model.Blocks.Keys.Contains(blockName)))
         {
            blockName = isBlockReference ? blockName : string.Format("{0}_{1}", blockName, Guid.NewGuid().ToString());
            // The empty block is made in a scratch model, together with an insert, and cloned into
            // the target. The clone context therefore creates it with the target's references
            // resolved instead of adding a raw new block.
            DxfModel dummyModel = (DxfModel)(CreatePageModel().Model);

            DxfBlock sourceBlock = new DxfBlock(blockName);
            dummyModel.Blocks.Add(sourceBlock);

            DxfInsert insert = new DxfInsert(sourceBlock, new Point3D(0, 0, 0));
            dummyModel.Entities.Add(insert);

            CloneContext cloneContext = new CloneContext(dummyModel, model, ReferenceResolutionType.CloneMissing);
            block = (DxfBlock)sourceBlock.Clone(cloneContext);
            cloneContext.ResolveReferences();

            model.Blocks.Add(block);
         }
         else
         {
            isReferencedBlock = true;
            block = model.Blocks[blockName];
         }

         return new DxfPageComponent(block, isReferencedBlock);
      }

      public void CleanUp()
      {
      }

      /// <summary>
      /// Builds the catalog key as "BlockName_State" whenever a state is set. Unlike the block name
      /// lookup, it does not check whether the state was found: block "Breaker" with state "Open"
      /// gives "Breaker_Open".
      /// </summary>
      public string GetCatalogLookupKey(ReportBlockInfo blockInfo)
      {
         var catalogKey = blockInfo.BlockName;

         if (!string.IsNullOrEmpty(blockInfo.State))
         {
            catalogKey = string.Format("{0}_{1}", catalogKey, blockInfo.State);
         }

         return catalogKey;
      }

      /// <summary>
      /// Draws a connection through the line reduction pass, so parts that overlap earlier
      /// connections on this page are skipped or trimmed. On a component-list page the last
      /// component's model receives the lines. The page itself is used as the
      /// ILineReductionSupport.
      /// </summary>
      public void DrawLines(ReadOnlyCollection<Point> points, IDxfPageModel pageModel, LineType connectionLineType)
      {
         DxfModel model = null;

         if (pageModel.Model is DxfModel)
         {
            model = (DxfModel)pageModel.Model;
         }
         else if (pageModel.Model is IList<IDxfPageComponent>)
         {
            model = (DxfModel)(pageModel.Model as IList<IDxfPageComponent>).Last().Component;
         }

         if (model is not null)
         {
            DrawReducedLines(points, pageModel as ILineReductionSupport, (line) => { model.Entities.Add(line); }, connectionLineType);
         }
      }

      /// <summary>
      /// Draws the points as a single polyline with no line reduction. On a component-list page,
      /// GetDxfModel appends a new model and draws there.
      /// </summary>
      public void DrawLines(ReadOnlyCollection<Point> points, IDxfPageModel pageModel, DxfLayerInfo layerInfo, System.Drawing.Color? lineColor)
      {
         var dxfModel = GetDxfModel(pageModel);
         if (dxfModel is not null)
         {
            var line = new DxfPolyline2D();

            foreach (var point in points)
            {
               line.Vertices.Add(point.ToPoint2D());
            }

            if (layerInfo is not null)
            {
               CadlibEntityDrawHandler.SetEntityProperties(dxfModel, line, layerInfo);
            }

            // The explicit colour is set after the layer properties, so it overrides any colour
            // the layer info applied to the entity.
            if (lineColor.HasValue)
            {
               line.Color = EntityColor.CreateFromRgb(lineColor.Value.R, lineColor.Value.G, lineColor.Value.B);
            }
            dxfModel.Entities.Add(line);
         }
      }

      /// <summary>
      /// Adds reduced connection lines to the component's block, using the component as the record
      /// of earlier lines. For a dashed type no line type is applied here, because the dash lookup
      /// only runs when the reduction target is a page model.
      /// </summary>
      public void DrawLines(ReadOnlyCollection<Point> points, IDxfPageComponent pageComponent, LineType connectionLineType)
      {
         if (pageComponent.Component is not null)
         {
            DrawReducedLines(points, pageComponent as ILineReductionSupport, (line) => { (pageComponent.Component as DxfBlock).Entities.Add(line); }, connectionLineType);
         }
      }

      public void DrawLines(ReadOnlyCollection<Point> points, IDxfPageComponent pageComponent, DxfLayerInfo layerInfo)
      {
         if (pageComponent.Component is not null)
         {
            DrawReducedLines(points, pageComponent as ILineReductionSupport, (line) => { (pageComponent.Component as DxfBlock).Entities.Add(line); }, layerInfo);
         }
      }

      /// <summary>
      /// Uses a dash pattern of 0.3 drawn and 0.15 gap, since DXF line type patterns use positive
      /// lengths for dashes and negative lengths for gaps.
      /// </summary>
      public void DrawRectangle(Rect rectangle, IDxfPageModel pageModel, Belridor.Gulliver.OneLineDrawLibrary.Report.LineType lineType, DxfLayerInfo dxfLayerInfo)
      {
         DrawRectangle(rectangle, pageModel, lineType, dxfLayerInfo, new double[] { 0.3, -0.15 });
      }

      /// <summary>
      /// Draws the rectangle as a closed five-vertex polyline that returns to the top-left corner.
      /// On a component-list page, GetDxfModel appends a new model and the rectangle goes there.
      /// </summary>
      public void DrawRectangle(Rect rectangle, IDxfPageModel pageModel, LineType lineType, DxfLayerInfo layerInfo, params double[] lengths)
      {
         var dxfModel = GetDxfModel(pageModel);
         if (dxfModel is not null)
         {
            var line = new DxfPolyline2D();
            line.Vertices.Add(rectangle.TopLeft.ToPoint2D());
            line.Vertices.Add(rectangle.TopRight.ToPoint2D());
            line.Vertices.Add(rectangle.BottomRight.ToPoint2D());
            line.Vertices.Add(rectangle.BottomLeft.ToPoint2D());
            line.Vertices.Add(rectangle.TopLeft.ToPoint2D());

            if (layerInfo is not null)
            {
               CadlibEntityDrawHandler.SetEntityProperties(dxfModel, line, layerInfo);
            }

            if (lineType == LineType.Dashed && lengths.Any())
            {
               // The line type name comes only from the first pattern length, written with the
               // invariant culture, so 0.3 gives "DashedLine 0.3" on every locale. A later call
               // with the same first length but other gap values reuses the first pattern.
               string dashLineName = string.Format(CultureInfo.InvariantCulture, "DashedLine {0}", lengths[0]);
               DxfLineType dxfLineType = dxfModel.LineTypes.FirstOrDefault(line => line.Name == dashLineName);
               if (dxfLineType is null)
               {
                  dxfLineType = new DxfLineType(dashLineName, lengths);
                  dxfModel.LineTypes.Add(dxfLineType);
               }

               line.LineType = dxfLineType;

               // The line type is also set on every vertex, so each vertex carries the same dash
               // pattern as the polyline.
               foreach (var vertex in line.Vertices)
               {
                  vertex.LineType = dxfLineType;
               }
            }

            dxfModel.Entities.Add(line);
         }
      }

      /// <summary>
      /// Inserts a filled label shape, building its block once per name in the model. The name is
      /// the localized area-template label text, followed by a space and the label when one is
      /// given. A second call with the same label reuses the first block, even if the shape,
      /// bounds, colour or font differ.
      /// </summary>
      public void DrawAreaTemplateLabelShape(IDxfPageModel pageModel, Point insertionPoint, ControlCustomImageType shapeType, Rect areaTemplateLabelShapeBounds, string label, string color, Font font, double labelHeight, ScaleFactor scaleFactor = null)
      {
         DxfModel model = GetDxfModel(pageModel);
         if (model is not null)
         {
            string customBlockName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AreaTemplateLabelShape, null);
            if (!string.IsNullOrEmpty(label))
            {
               customBlockName += string.Concat(" ", label);
            }
            DxfBlock block = null;

            if (model.Blocks.Count < 1 || !model.Blocks.Keys.Contains(customBlockName))
            {
               block = GetDxfBlockForCustomShape(shapeType, model, customBlockName, areaTemplateLabelShapeBounds, label, color, font, labelHeight);
               model.Blocks.Add(block);
            }
            else
            {
               block = model.Blocks[customBlockName];
            }

            var localScaleFactor = scaleFactor is not null ? scaleFactor : new ScaleFactor();

            DxfInsert insert = new DxfInsert(block, insertionPoint.ToPoint3D());
            Scale(insert, localScaleFactor);
            model.Entities.Add(insert);
         }
      }

      /// <summary>
      /// Returns a custom shape block named by the given name plus the control's text. It is built
      /// only when the model lacks that name, so identical names share one block. On a
      /// component-list page the last component's model is used. Returns null when no DxfModel can
      /// be found.
      /// </summary>
      public IDxfPageComponent GetCustomBlock(IDxfPageModel pageModel, IControlCustomImageParam customControlParam, string customBlockName, double customBlockTextHeight, Font font)
      {
         DxfModel model = null;

         if (pageModel.Model is DxfModel)
         {
            model = (DxfModel)pageModel.Model;
         }
         else if (pageModel.Model is IList<IDxfPageComponent>)
         {
            model = (DxfModel)(pageModel.Model as IList<IDxfPageComponent>).Last().Component;
         }

         if (model is not null)
         {
            DxfBlock block = null;
            customBlockName = customBlockName + (!string.IsNullOrEmpty(customControlParam.Text) ? customControlParam.Text : string.Empty);

            if (model.Blocks.Count < 1 || !model.Blocks.Keys.Contains(customBlockName))
            {
               block = GetDxfBlockForCustomShape(customControlParam.ControlCustomImageType, model, customBlockName, customControlParam.Bounds, customControlParam.Text, customControlParam.ColorCode, font, customBlockTextHeight);
               model.Blocks.Add(block);
            }
            else
            {
               block = model.Blocks[customBlockName];
            }

            return new DxfPageComponent(block);
         }

         return null;
      }

      /// <summary>
      /// Builds a block of plain polylines, one per point list, under the block name with a GUID
      /// appended, so every call creates a new block even for the same block info.
      /// </summary>
      public IDxfPageComponent GetCustomBlock(List<List<Point>> lines, IDxfPageModel pageModel, ReportBlockInfo blockInfo)
      {
         DxfModel model = null;

         if (pageModel.Model is DxfModel)
         {
            model = (DxfModel)pageModel.Model;
         }
         else if (pageModel.Model is IList<IDxfPageComponent>)
         {
            model = (DxfModel)(pageModel.Model as IList<IDxfPageComponent>).Last().Component;
         }

         if (model is not null)
         {
            DxfBlock block = new DxfBlock(blockInfo.BlockName + Guid.NewGuid().ToString());
            model.Blocks.Add(block);

            foreach (var linePoints in lines)
            {
               var line = new DxfPolyline2D();
               line.Vertices.AddRange(linePoints.Select(point => point.ToPoint2D()));
               block.Entities.Add(line);
            }

            return new DxfPageComponent(block);
         }

         return null;
      }

      /// <summary>
      /// The text height and width are passed as NaN, which GetMText reads as "leave the library
      /// default". The same holds for the other shorter DrawText overloads.
      /// </summary>
      public void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font)
      {
         DrawText(text, pageModel, insertionPoint, font, double.NaN, double.NaN);
      }

      public void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font, DxfAttachmentPoint attachmentPoint)
      {
         DrawText(text, pageModel, insertionPoint, font, double.NaN, double.NaN, attachmentPoint, 0.0);
      }

      public void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font, DxfAttachmentPoint attachmentPoint, double rotationAngle)
      {
         DrawText(text, pageModel, insertionPoint, font, double.NaN, double.NaN, attachmentPoint, rotationAngle);
      }

      public void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font, double textHeight, double textWidth)
      {
         DrawText(text, pageModel, insertionPoint, font, textHeight, textWidth, DxfAttachmentPoint.TopLeft, 0.0);
      }

      public void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font, double textHeight, double textWidth, DxfAttachmentPoint attachmentPoint)
      {
         DrawText(text, pageModel, insertionPoint, font, textHeight, textWidth, attachmentPoint, 0.0);
      }

      /// <summary>
      /// Builds the MText and adds it to the page's model. On a component-list page, GetDxfModel
      /// appends a new model that receives the text.
      /// </summary>
      public void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font, double textHeight, double textWidth, DxfAttachmentPoint attachmentPoint, double rotationAngle)
      {
         var dxfModel = GetDxfModel(pageModel);
         if (dxfModel is not null)
         {
            DxfMText mText = GetMText(text, insertionPoint, font, textHeight, textWidth, attachmentPoint, rotationAngle, dxfModel);
            dxfModel.Entities.Add(mText);
         }
      }

      /// <summary>
      /// Creates an MText at the point with the attachment point, font style, optional height and
      /// width, and rotation applied. A text style is used only when the font check reports the
      /// font as available. The style is looked up by font name ignoring case and created with the
      /// font file name when missing.
      /// </summary>
      private DxfMText GetMText(string text, Point insertionPoint, Font font, double textHeight, double textWidth, DxfAttachmentPoint attachmentPoint, double rotationAngle, DxfModel model)
      {
         string fileName = GetWindowsFontFileName(font);
         if (string.IsNullOrEmpty(fileName))
         {
            fileName = font.Name;
         }

         Point3D dxfTextInsertionPoint = insertionPoint.ToPoint3D();
         DxfMText dxfMText = new DxfMText(text, dxfTextInsertionPoint);
         dxfMText.AttachmentPoint = attachmentPoint.GetAttachmentPoint();

         if (ReportUtilities.CheckSpecificFontIfExists(font.Name))
         {
            DxfTextStyle textStyle = model.TextStyles.FirstOrDefault(style => string.Compare(style.Name, font.Name, true) == 0);
            if (textStyle is null)
            {
               textStyle = new DxfTextStyle(font.Name, fileName);
               model.TextStyles.Add(textStyle);
            }

            dxfMText.Style = textStyle;
         }

         if (!double.IsNaN(textHeight))
         {
            dxfMText.Height = textHeight;
         }

         if (!double.IsNaN(textWidth))
         {
            dxfMText.ReferenceRectangleWidth = textWidth;
         }

         // The multiplier converts degrees to radians, so 90 becomes π/2. The matrix moves the
         // insertion point to the origin, rotates about Z, and moves it back, so the text turns
         // about its own insertion point.
         if (rotationAngle != 0.0)
         {
            double radAngle = rotationAngle * 0.017453292519943295;
            TransformConfig config = new TransformConfig();
            Matrix4D matrix4D = Transformation4D.Translation((Vector3D)dxfTextInsertionPoint) * Transformation4D.RotateZ(radAngle) * Transformation4D.Translation(-(Vector3D)dxfTextInsertionPoint);
            ((DxfEntity)dxfMText).TransformMe(config, matrix4D);
         }

         return dxfMText;
      }

      /// <summary>
      /// Adds top-left attached, unrotated text to a component's block. The text style is
      /// registered in the model that owns the block.
      /// </summary>
      public void DrawText(string text, IDxfPageComponent pageComponent, Point insertionPoint, Font font, double textHeight, double textWidth)
      {
         DxfBlock block = pageComponent.Component as DxfBlock;

         if (block is not null)
         {
            DxfMText text2 = GetMText(text, insertionPoint, font, textHeight, textWidth, DxfAttachmentPoint.TopLeft, 0.0, block.Model);
            block.Entities.Add(text2);
         }
      }

      /// <summary>
      /// Draws the table and reports its size as the summed column widths and row heights. The size
      /// stays 0 by 0 when the page has no DxfModel.
      /// </summary>
      public void DrawTable(IBelridorTable belridorTable, IDxfPageModel pageModel, Point insertionPoint, double tableWidth, TableStyle tableStyle, string layer, out Size tableSize)
      {
         DxfTable dxfTable = DrawTableInternal(belridorTable, pageModel, insertionPoint, tableWidth, tableStyle, layer);

         tableSize = new Size();

         if (dxfTable is not null)
         {
            Bounds tableBounds = GetBoundsOfDxfTable(dxfTable);
            tableSize.Width = tableBounds.Width;
            tableSize.Height = tableBounds.Height;
         }
      }

      public void DrawTable(IBelridorTable belridorTable, IDxfPageModel pageModel, Point insertionPoint, double tableWidth, TableStyle tableStyle, string layer)
      {
         DrawTableInternal(belridorTable, pageModel, insertionPoint, tableWidth, tableStyle, layer);
      }

      /// <summary>
      /// Generates the table entity, places it at the insertion point and adds it to the page's
      /// model. An existing layer of that name is used. A new non-empty name gets a new layer
      /// object assigned to the table, without adding it to the model's layer table here. An empty
      /// name leaves the table's default layer.
      /// </summary>
      private DxfTable DrawTableInternal(IBelridorTable belridorTable, IDxfPageModel pageModel, Point insertionPoint, double tableWidth, TableStyle tableStyle, string layer)
      {
         DxfModel model = GetDxfModel(pageModel);

         DxfTable dxfTable = null;

         if (model is not null)
         {
            dxfTable = CadlibTableHandler.GenerateDxfTableInternal(belridorTable, model, tableWidth, tableStyle);

            dxfTable.InsertionPoint = insertionPoint.ToPoint3D();

            if (model.Layers.Keys.Contains(layer))
            {
               dxfTable.Layer = model.Layers[layer];
            }
            else if (layer != string.Empty)
            {
               dxfTable.Layer = new DxfLayer(layer);
            }

            model.Entities.Add(dxfTable);
         }

         return dxfTable;
      }

      /// <summary>
      /// Wraps a generated table in a block named after the table style and adds the block to the
      /// model. The table is not inserted on the page, and the block is named after the style
      /// alone.
      /// </summary>
      public IDxfPageComponent GetBelridorTableBlock(IBelridorTable belridorTable, IDxfPageModel pageModel, double tableWidth, TableStyle tableStyle)
      {
         DxfModel model = GetDxfModel(pageModel);
         DxfTable dxfTable = CadlibTableHandler.GenerateDxfTableInternal(belridorTable, model, tableWidth, tableStyle);
         DxfBlock topBlock = new DxfBlock(tableStyle.ToString());

         topBlock.Entities.Add(dxfTable);
         model.Blocks.Add(topBlock);

         return new DxfPageComponent(topBlock);
      }

      public void DrawTable(IBelridorTable belridorTable, IDxfPageModel pageModel, Point insertionPoint, double tableWidth, TableStyle tableStyle)
      {
         DrawTable(belridorTable, pageModel, insertionPoint, tableWidth, tableStyle, string.Empty);
      }

      /// <summary>
      /// Measures all top-level entities of the page. The page must hold a single DxfModel.
      /// </summary>
      public Bounds GetBoundsOfContentsOfPage(IDxfPageModel page)
      {
         DxfModel pageModel = page.Model as DxfModel;
         BoundsCalculator boundsCalc = new BoundsCalculator();
         boundsCalc.GetBounds(pageModel, pageModel.Entities);
         return GetBoundsFromBounds3D(boundsCalc.Bounds);
      }

      public Bounds GetBoundsOfText(string text, Font font)
      {
         return GetBoundsOfText(text, font, double.NaN, double.NaN);
      }

      /// <summary>
      /// Measures text by placing it at the origin in a throwaway model, so the page is never
      /// changed. Here the text style is named after the font file name, whereas drawn text uses
      /// the font name, so the two can resolve to different styles.
      /// </summary>
      public Bounds GetBoundsOfText(string text, Font font, double textHeight, double textWidth)
      {
         string fileName = GetWindowsFontFileName(font);

         DxfModel model = new DxfModel(DxfVersion.Dxf21);
         DxfMText dxfMText = new DxfMText(text, default(Point).ToPoint3D());

         if (ReportUtilities.CheckSpecificFontIfExists(font.Name))
         {
            DxfTextStyle textStyle = new DxfTextStyle(fileName, fileName);
            model.TextStyles.Add(textStyle);
            dxfMText.Style = textStyle;
         }

         if (!double.IsNaN(textHeight))
         {
            dxfMText.Height = textHeight;
         }

         if (!double.IsNaN(textWidth))
         {
            dxfMText.ReferenceRectangleWidth = textWidth;
         }

         model.Entities.Add(dxfMText);
         BoundsCalculator boundsCalc = new BoundsCalculator();
         boundsCalc.GetBounds(model);
         return GetBoundsFromBounds3D(boundsCalc.Bounds);
      }

      /// <summary>
      /// Measures a catalog block without touching any page. The block is cloned with empty
      /// placeholders into a scratch model, or the placeholder block is used when it is missing,
      /// and then inserted at its own base point. Width and Height are max minus min, so X from -2
      /// to 8 gives Width 10 and MinX -2.
      /// </summary>
      public Bounds GetBoundsOfDxfBlock(string catalogKey, string blockName, ScaleFactor scaleFactor = null, IDxfConfigurationProvider dxfConfiguration = null)
      {
         DxfModel dummyModel = (DxfModel)(CreatePageModel().Model);

         DxfBlock block = GetDxfBlock_Internal(catalogKey, blockName, dummyModel, new List<OneLineTextReplacementPlaceHolder>(), null, dxfConfiguration);
         if (block is null)
         {
            block = GetDummyBlockReference(catalogKey, blockName, dummyModel, block);
         }

         Bounds3D calculatedBound = CalculateDxfBlockBounds(dummyModel, block, scaleFactor);

         return new Bounds()
         {
            Width = (calculatedBound.Max.X - calculatedBound.Min.X),
            Height = (calculatedBound.Max.Y - calculatedBound.Min.Y),
            MinX = calculatedBound.Min.X,
            MaxY = calculatedBound.Max.Y,
            MinY = calculatedBound.Min.Y,
            BasePoint = new Point(block.BasePoint.X, block.BasePoint.Y)
         };
      }

      public Bounds GetBoundsOfDxfBlock(ReportBlockInfo blockInfo, ScaleFactor scaleFactor = null, IDxfConfigurationProvider dxfConfiguration = null)
      {
         return GetBoundsOfDxfBlock(blockInfo.CatalogName, GetActualBlockName(blockInfo), scaleFactor, dxfConfiguration);
      }

      /// <summary>
      /// Measures a block that is already on a page from a clone in a scratch model, so the
      /// measuring insert never lands in the block's own model.
      /// </summary>
      public Bounds GetBoundsOfDxfBlock(IDxfPageComponent pageComponent, ScaleFactor scaleFactor = null)
      {
         var block = pageComponent.Component as DxfBlock;
         Bounds3D calculatedBound = GetDxfBlockBounds(block, scaleFactor);

         if (calculatedBound is null)
         {
            return new Bounds()
            {
               BasePoint = new Point(block.BasePoint.X, block.BasePoint.Y)
            };
         }

         return new Bounds()
         {
            Width = (calculatedBound.Max.X - calculatedBound.Min.X),
            Height = (calculatedBound.Max.Y - calculatedBound.Min.Y),
            MinX = calculatedBound.Min.X,
            MaxY = calculatedBound.Max.Y,
            MinY = calculatedBound.Min.Y,
            BasePoint = new Point(block.BasePoint.X, block.BasePoint.Y)
         };
      }

      /// <summary>
      /// Moves the block's base point to a position computed from its current bounds. Unknown
      /// leaves the base point unchanged.
      /// </summary>
      public void ChangeBlockBasePoint(IDxfPageComponent pageComponent, DxfBlockBasepointPositon blockBasePosition = DxfBlockBasepointPositon.Unknown)
      {
         if (pageComponent is not null && pageComponent.Component is DxfBlock)
         {
            var block = (DxfBlock)pageComponent.Component;
            var bounds = GetDxfBlockBounds(block);
            if (bounds is null)
            {
               return;
            }

            var blockbounds = new Bounds()
            {
               Width = (bounds.Max.X - bounds.Min.X),
               Height = (bounds.Max.Y - bounds.Min.Y),
               MinX = bounds.Min.X,
               MaxY = bounds.Max.Y,
               MinY = bounds.Min.Y,
               BasePoint = new Point(block.BasePoint.X, block.BasePoint.Y)
            };

            ChangeBlockBasePointPosition(block, blockbounds, blockBasePosition);
         }
      }

      /// <summary>
      /// Sets the base point to an exact X and Y and keeps the current Z.
      /// </summary>
      public void ChangeBlockBasePoint(IDxfPageComponent pageComponent, Point newBasePoint)
      {
         if (pageComponent is not null && pageComponent.Component is DxfBlock)
         {
            var block = (DxfBlock)pageComponent.Component;
            block.BasePoint = new Vector3D(newBasePoint.X, newBasePoint.Y, block.BasePoint.Z);
         }
      }

      /// <summary>
      /// Resolves the DxfModel to draw into. A single-model page returns its model. A
      /// component-list page gets a new empty model appended on every call, unlike the methods that
      /// reuse the last component. Any other model type gives null.
      /// </summary>
      private DxfModel GetDxfModel(IDxfPageModel pageModel)
      {
         DxfModel model = null;

         if (pageModel.Model is DxfModel)
         {
            model = (DxfModel)pageModel.Model;
         }
         else
         {
            if (pageModel.Model is IList<IDxfPageComponent>)
            {
               model = new DxfModel(DxfVersion.Dxf21);
               IDxfPageComponent component = new DxfPageComponent(model);
               (pageModel.Model as IList<IDxfPageComponent>).Add(component);
            }
         }

         return model;
      }

      /// <summary>
      /// Builds a filled block for a circle, half circle, rectangle or square, with an optional
      /// label. Other shape types give a block with no entities. The hatch and text style are
      /// prepared first, and the style is registered with the model so the label can refer to it.
      /// </summary>
      private DxfBlock GetDxfBlockForCustomShape(ControlCustomImageType shapeType, DxfModel model, string customBlockName, Rect shapeBounds, string label, string color, Font font, double labelHeight)
      {
         DxfBlock block = new DxfBlock(customBlockName);
         DxfHatch hatchEntity = GetDxfHatchForColor(color);
         DxfTextStyle textStyle = GetDxfTextStyle(model, font, label);

         if (textStyle is not null && !model.TextStyles.Contains(textStyle))
         {
            model.TextStyles.Add(textStyle);
         }

         DxfHatch.BoundaryPath hatchBoundaryPath = new DxfHatch.BoundaryPath();
         hatchBoundaryPath.Type = default(BoundaryPathType);
         hatchEntity.BoundaryPaths.Add(hatchBoundaryPath);

         switch (shapeType)
         {
            // The circle is a full ellipse edge with ratio 1, centred on the block origin, with
            // radius half the bounds width. The label is centred on the same origin.
            case ControlCustomImageType.BaseCircle:
               DxfHatch.BoundaryPath.EllipseEdge ellipseEdge = new DxfHatch.BoundaryPath.EllipseEdge();
               ellipseEdge.CounterClockWise = true;
               ellipseEdge.MajorAxisEndPoint = new Vector2D(shapeBounds.Width / 2, 0.0);
               ellipseEdge.MinorToMajorRatio = 1;
               ellipseEdge.StartAngle = 0;
               ellipseEdge.EndAngle = 2 * Math.PI;
               hatchBoundaryPath.Edges.Add(ellipseEdge);
               block.Entities.Add(hatchEntity);

               if (!string.IsNullOrEmpty(label))
               {
                  DxfMText labelMText = new DxfMText(label, new Point3D(0, 0, 0), labelHeight);
                  labelMText.AttachmentPoint = AttachmentPoint.MiddleCenter;
                  labelMText.Style = textStyle;
                  block.Entities.Add(labelMText);
               }

               break;
            case ControlCustomImageType.HalfCircle:
               // The two arc edges use negated angles of π/2 and 3π/2, the first centred on the
               // origin and the second a half bounds width to the right. The label sits at a
               // quarter of the right edge.
               double start = Math.PI / 2;
               double end = 270 * Math.PI / 180;

               DxfHatch.BoundaryPath.ArcEdge arcEdge = CadlibEntityDrawHandler.GetArcEdge(true, -1 * end, -1 * start, new Point2D(0, 0), shapeBounds.Width);
               hatchBoundaryPath.Edges.Add(arcEdge);

               arcEdge = CadlibEntityDrawHandler.GetArcEdge(true, -1 * start, -1 * end, new Point2D(shapeBounds.BottomRight.X / 2, 0), shapeBounds.Width);
               hatchBoundaryPath.Edges.Add(arcEdge);

               block.Entities.Add(hatchEntity);

               if (!string.IsNullOrEmpty(label))
               {
                  DxfMText labelMText = new DxfMText(label, new Point3D(shapeBounds.BottomRight.X / 4, 0, 0), labelHeight);
                  labelMText.AttachmentPoint = AttachmentPoint.MiddleCenter;
                  labelMText.Style = textStyle;
                  block.Entities.Add(labelMText);
               }

               break;
            case ControlCustomImageType.Rectangle:
            case ControlCustomImageType.Square:
               // The rectangle boundary follows the bounds corners. The label's top-left is placed
               // so the measured text is centred on the bounds size: bounds 10 by 4 with text 6 by
               // 1 give (2, 2.5). This assumes the bounds start at the origin.
               hatchBoundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(shapeBounds.TopLeft.ToPoint2D(), shapeBounds.TopRight.ToPoint2D()));
               hatchBoundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(shapeBounds.TopRight.ToPoint2D(), shapeBounds.BottomRight.ToPoint2D()));
               hatchBoundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(shapeBounds.BottomRight.ToPoint2D(), shapeBounds.BottomLeft.ToPoint2D()));
               hatchBoundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(shapeBounds.BottomLeft.ToPoint2D(), shapeBounds.TopLeft.ToPoint2D()));
               block.Entities.Add(hatchEntity);

               if (!string.IsNullOrEmpty(label))
               {
                  Bounds textBounds = GetBoundsOfText(label, font, labelHeight, double.NaN);
                  DxfMText dxfMText = new DxfMText(label, new Point3D(shapeBounds.Width / 2 - (textBounds.Width / 2), shapeBounds.Height / 2 + (textBounds.Height / 2), 0), labelHeight);
                  dxfMText.Style = textStyle;
                  block.Entities.Add(dxfMText);
               }

               break;
         }

         return block;
      }

      /// <summary>
      /// Returns a block of two filled circles centred on the origin, built once per block name.
      /// Width 10 with border 2 gives an outer diameter of 12 and an inner diameter of 8, so the
      /// outer colour shows as a ring 2 units wide. The outer hatch is added first, and with no
      /// border only the inner circle is drawn.
      /// </summary>
      public IDxfPageComponent GetTwoConcentricCircleBlock(IDxfPageModel pageModel, double width, string innerCircleFillColor, double borderWidth, string outerCircleFillColor, string shadeDriveBlockName)
      {
         DxfModel model = GetDxfModel(pageModel);
         if (model is not null)
         {
            DxfBlock block = null;

            if (model.Blocks.Count < 1 || !model.Blocks.Keys.Contains(shadeDriveBlockName))
            {
               block = new DxfBlock(shadeDriveBlockName);

               if (borderWidth > 0)
               {
                  DxfHatch outerHatchEntity = GetCircularHatch(width + borderWidth, outerCircleFillColor);
                  block.Entities.Add(outerHatchEntity);

                  // Reducing the width of the inner circle by borderWidth
                  width = width - borderWidth;
               }

               DxfHatch hatchEntity = GetCircularHatch(width, innerCircleFillColor);
               block.Entities.Add(hatchEntity);
               model.Blocks.Add(block);
            }
            else
            {
               block = model.Blocks[shadeDriveBlockName];
            }

            return new DxfPageComponent(block);
         }

         return null;
      }

      /// <summary>
      /// Builds a solid colour hatch bounded by one full circle of the given diameter, centred on
      /// the origin.
      /// </summary>
      private DxfHatch GetCircularHatch(double diameter, string fillColor)
      {
         DxfHatch hatchEntity = GetDxfHatchForColor(fillColor);

         DxfHatch.BoundaryPath hatchBoundaryPath = new DxfHatch.BoundaryPath();
         hatchBoundaryPath.Type = default(BoundaryPathType);
         hatchEntity.BoundaryPaths.Add(hatchBoundaryPath);

         DxfHatch.BoundaryPath.EllipseEdge ellipseEdge = new DxfHatch.BoundaryPath.EllipseEdge();
         ellipseEdge.CounterClockWise = true;
         ellipseEdge.MajorAxisEndPoint = new Vector2D(diameter / 2, 0);
         ellipseEdge.MinorToMajorRatio = 1;
         ellipseEdge.StartAngle = 0;
         ellipseEdge.EndAngle = 2 * Math.PI;
         hatchBoundaryPath.Edges.Add(ellipseEdge);

         return hatchEntity;
      }

      /// <summary>
      /// Returns a block with the rectangle drawn both as a closed outline polyline and as a filled
      /// hatch of the same corners. It is built once per block name, and later calls with the same
      /// name return the first block.
      /// </summary>
      public IDxfPageComponent GetRectangularBlock(IDxfPageModel pageModel, Rect couplerRectangle, string fillColor, string shadeCouplerBlockName)
      {
         DxfModel model = GetDxfModel(pageModel);
         if (model is not null)
         {
            DxfBlock block = null;

            if (model.Blocks.Count < 1 || !model.Blocks.Keys.Contains(shadeCouplerBlockName))
            {
               block = new DxfBlock(shadeCouplerBlockName);
               DxfHatch hatchEntity = GetDxfHatchForColor(fillColor);

               DxfHatch.BoundaryPath hatchBoundaryPath = new DxfHatch.BoundaryPath();
               hatchBoundaryPath.Type = default(BoundaryPathType);
               hatchEntity.BoundaryPaths.Add(hatchBoundaryPath);

               DxfPolyline2D line = new DxfPolyline2D();
               line.Vertices.Add(couplerRectangle.TopLeft.ToPoint2D());
               line.Vertices.Add(couplerRectangle.TopRight.ToPoint2D());
               line.Vertices.Add(couplerRectangle.BottomRight.ToPoint2D());
               line.Vertices.Add(couplerRectangle.BottomLeft.ToPoint2D());
               line.Vertices.Add(couplerRectangle.TopLeft.ToPoint2D());

               hatchBoundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(couplerRectangle.TopLeft.ToPoint2D(), couplerRectangle.TopRight.ToPoint2D()));
               hatchBoundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(couplerRectangle.TopRight.ToPoint2D(), couplerRectangle.BottomRight.ToPoint2D()));
               hatchBoundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(couplerRectangle.BottomRight.ToPoint2D(), couplerRectangle.BottomLeft.ToPoint2D()));
               hatchBoundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(couplerRectangle.BottomLeft.ToPoint2D(), couplerRectangle.TopLeft.ToPoint2D()));

               block.Entities.Add(line);
               block.Entities.Add(hatchEntity);
               model.Blocks.Add(block);
            }
            else
            {
               block = model.Blocks[shadeCouplerBlockName];
            }

            return new DxfPageComponent(block);
         }

         return null;
      }

      /// <summary>
      /// Parses the colour string with the GDI+ colour converter, which accepts names such as "Red"
      /// and hex forms such as "#FF0000", and carries the alpha through into the hatch colour.
      /// </summary>
      private DxfHatch GetDxfHatchForColor(string colorCode)
      {
         DxfHatch hatchEntity = new DxfHatch();
         var color = (Color)new System.Drawing.ColorConverter().ConvertFromString(colorCode);

         hatchEntity.Color = EntityColor.CreateFrom(ArgbColor.FromArgb(color.ToArgb(), true));
         return hatchEntity;
      }

      /// <summary>
      /// Returns the model's style whose name matches the font name, ignoring case. A new style is
      /// made only when there is label text to show, and the caller adds it to the model. Without a
      /// match or text it returns null.
      /// </summary>
      private DxfTextStyle GetDxfTextStyle(DxfModel model, Font font, string text)
      {
         DxfTextStyle textStyle = model.TextStyles.FirstOrDefault(style => string.Compare(style.Name, font.Name, true) == 0);

         if (textStyle is null && !string.IsNullOrEmpty(text))
         {
            string fileName = GetWindowsFontFileName(font);
            textStyle = new DxfTextStyle(font.Name, fileName);
         }

         return textStyle;
      }

      /// <summary>
      /// Builds an insert at the point, fills mapped attributes, sets the layer, adds the insert,
      /// then applies scale and rotation. Mapping keys with no matching definition tag are ignored.
      /// </summary>
      private void InsertBlock(IDxfPageModel pageModel, DxfBlock block, Point insertionPoint, string layerName, double? rotationAngle, ScaleFactor scaleFactor, IDictionary<string, string> attributeMapping)
      {
         DxfInsert insert = new DxfInsert(block, insertionPoint.ToPoint3D());

         if (attributeMapping is not null)
         {
            var localScaleFactor = scaleFactor is not null ? scaleFactor : new ScaleFactor();
            List<DxfAttributeDefinition> attributes = block.Entities.OfType<DxfAttributeDefinition>().ToList();

            foreach (var attribute in attributeMapping)
            {
               DxfAttributeDefinition def = attributes.FirstOrDefault(attr => attr.TagString == attribute.Key);
               if (def is not null)
               {
                  DxfAttribute attr = new DxfAttribute(def, attribute.Value);
                  // Attribute positions are worked out in page coordinates from the scale and
                  // insertion point only. A definition at (1,3) with scale 2 inserted at (10,20)
                  // lands at (12,26), and the text height is multiplied by the Y scale. The
                  // rotation is not part of this calculation.
                  attr.AlignmentPoint1 = new Point3D(attr.AlignmentPoint1.X * localScaleFactor.X + insertionPoint.X,
                     attr.AlignmentPoint1.Y * localScaleFactor.Y + insertionPoint.Y, 0);

                  if (attr.AlignmentPoint2.HasValue)
                  {
                     attr.AlignmentPoint2 = new Point3D(attr.AlignmentPoint2.Value.X * localScaleFactor.X + insertionPoint.X,
                        attr.AlignmentPoint2.Value.Y * localScaleFactor.Y + insertionPoint.Y, 0);
                  }

                  attr.Height *= localScaleFactor.Y;
                  insert.Attributes.Add(attr);
               }
            }
         }

         if (!string.IsNullOrEmpty(layerName))
         {
            // Layer properties go through the handler with the model GetDxfModel returns. On a
            // component-list page that call itself appends an empty model.
            CadlibEntityDrawHandler.SetEntityProperties(GetDxfModel(pageModel), insert, new DxfLayerInfo(layerName));
         }

         if (pageModel.Model is DxfModel)
         {
            (pageModel.Model as DxfModel).Entities.Add(insert);
         }
         else if (pageModel.Model is IList<IDxfPageComponent>)
         {
            // On a component-list page each insert gets its own new model, appended as a further
            // component.
            DxfModel model = new DxfModel(DxfVersion.Dxf21);
            model.Entities.Add(insert);
            IDxfPageComponent newPageComponent = new DxfPageComponent(model);
            (pageModel.Model as IList<IDxfPageComponent>).Add(newPageComponent);
         }

         if (scaleFactor is not null)
         {
            Scale(insert, scaleFactor);
         }

         if (rotationAngle.HasValue)
         {
            // The rotation is given in degrees and stored in radians, so 90 becomes π/2.
            insert.Rotation = Math.PI * rotationAngle.Value / 180;
         }
      }

      /// <summary>
      /// Clones a catalog block into the target model, fills placeholders, and renames it
      /// "name_&lt;guid&gt;". Each call therefore adds a distinct block, and text filled for one
      /// use never shows up in another. Returns null when the catalog has no block by that name.
      /// </summary>
      private DxfBlock GetDxfBlock_Internal(string catalogKey, string blockName, DxfModel destModel, IList<OneLineTextReplacementPlaceHolder> textPlaceholders, DxfLayerInfo dxfLayerInfo = null, IDxfConfigurationProvider dxfConfiguration = null)
      {
         var sourceModel = ReadModel("Default", catalogKey);
         CloneContext cloneContext = new CloneContext(sourceModel.Model as DxfModel, destModel, ReferenceResolutionType.CloneMissing);
         DxfBlock block = GetDxfBlock(catalogKey, blockName, cloneContext, dxfConfiguration);

         if (block is not null)
         {
            ReplaceText(block, cloneContext, textPlaceholders, dxfLayerInfo);
            block.Name = blockName + "_" + Guid.NewGuid().ToString();

            // Storing the connection as a separate page component and turning off earlier with each component as we need to join the page components
            if (destModel.Layers.TryGetValue("Connections", out DxfLayer layer))
            {
               layer.Enabled = false;
            }

            destModel.Blocks.Add(block);

            // Layers listed in the configuration get their configured enabled state. This runs
            // after the Connections layer was turned off, so a kept Connections entry can turn it
            // back on.
            if (dxfConfiguration is not null && dxfConfiguration.LayersToKeep is not null)
            {
               dxfConfiguration.LayersToKeep.ForEach(layerInfo =>
               {
                  if (destModel.Layers.TryGetValue(layerInfo.LayerName, out DxfLayer layerForConfiguration))
                  {
                     layerForConfiguration.Enabled = layerInfo.IsEnabled;
                  }
               });
            }

            // Every top-level entity of the block is moved to the requested layer through the
            // handler, including text that ReplaceText already assigned.
            if (dxfLayerInfo is not null)
            {
               block.Entities.ForEach(entity => CadlibEntityDrawHandler.SetEntityProperties(destModel, entity, dxfLayerInfo));
            }
         }

         return block;
      }

      /// <summary>
      /// Clones a named block from the "Default" catalog group through the given clone context,
      /// which also copies missing layers, styles and nested blocks into the target model. Returns
      /// null when the name is not in the catalog.
      /// </summary>
      private DxfBlock GetDxfBlock(string catalogKey, string blockName, CloneContext cloneContext, IDxfConfigurationProvider dxfConfiguration = null)
      {
         var sourceModel = ReadModel("Default", catalogKey);
         DxfModel sourceDxfModel = sourceModel.Model as DxfModel;
         DxfBlock block = null;

         if (sourceDxfModel.Blocks.Contains(blockName))
         {
            DxfBlock sourceBlock = sourceDxfModel.Blocks[blockName];
            block = (DxfBlock)sourceBlock.Clone(cloneContext);
            try
            {
               cloneContext.ResolveReferences();

               if (dxfConfiguration is not null)
               {
                  // Removing entities which is not in list of layers to be kept
                  if (dxfConfiguration.LayersToKeep is not null)
                  {
                     // Entities on layers outside the kept list are removed. The list is built
                     // first because the block's entity collection cannot change while it is being
                     // enumerated.
                     block.Entities.Where((entity) => IsLayerRemoved(entity.Layer, dxfConfiguration)).ToList().ForEach(entity => block.Entities.Remove(entity));
                  }

                  // Removing subcomponents that is not in required sub component list
                  if (dxfConfiguration.RequiredSubComponents is not null)
                  {
                     // Nested inserts are kept only when their block name is in the required list.
                     // Inserts without a block are left alone.
                     block.Entities.OfType<DxfInsert>().Where(entity => entity.Block is not null && !dxfConfiguration.RequiredSubComponents.Contains(entity.Block.Name)).ToList().ForEach(entity => block.Entities.Remove(entity));
                  }
               }
            }
            catch
            {
               // If resolving references or filtering throws, the block is returned as cloned,
               // with filtering possibly incomplete.
               return block;
            }
         }

         return block;
      }

      /// <summary>
      /// Layer "0" is never removed. Any other layer is removed unless its name is in the kept
      /// list.
      /// </summary>
      private bool IsLayerRemoved(DxfLayer layer, IDxfConfigurationProvider dxfConfiguration)
      {
         return !layer.IsZeroLayer && !dxfConfiguration.LayersToKeep.Select(layerInfo => layerInfo.LayerName).Contains(layer.Name);
      }

      /// <summary>
      /// Replaces placeholders in the block's TEXT and MTEXT entities and recurses into nested
      /// inserts that contain text. Returns true only when text changed at this level, since the
      /// result of nested calls is not used.
      /// </summary>
      private bool ReplaceText(DxfBlock block, CloneContext cloneContext, IList<OneLineTextReplacementPlaceHolder> TextPlaceholders, DxfLayerInfo dxfLayerInfo)
      {
         bool rslt = false;

         foreach (DxfEntity entity in block.Entities)
         {
            if (entity is DxfInsert)
            {
               DxfInsert insertEntity = entity as DxfInsert;

               // A nested block with text is cloned and the insert is pointed at the clone.
               // Filling the text therefore never edits the shared nested block that other inserts
               // still use.
               if (insertEntity.Block.Entities.Where(dxfEntity => (dxfEntity is DxfText) || (dxfEntity is DxfMText)).Any())
               {
                  DxfBlock clonedBlock = new DxfBlock(insertEntity.Block?.ToString() + "_" + Guid.NewGuid().ToString());
                  CloneContext context = new CloneContext(cloneContext.SourceModel, cloneContext.TargetModel, cloneContext.ReferenceResolutionType);
                  string clonedBlockName = clonedBlock.Name;
                  clonedBlock = (DxfBlock)insertEntity.Block.Clone(context);
                  context.ResolveReferences();
                  clonedBlock.Name = clonedBlockName;

                  if (!context.TargetModel.Blocks.Keys.Contains(clonedBlock.Name))
                  {
                     context.TargetModel.Blocks.Add(clonedBlock);
                  }

                  ReplaceText(clonedBlock, context, TextPlaceholders, dxfLayerInfo);
                  insertEntity.Block = clonedBlock;
               }
            }
            else
            {
               DxfEntity textEntity = entity as DxfText;
               bool isMText = false;

               if (textEntity is null)
               {
                  textEntity = entity as DxfMText;
                  isMText = true;
               }

               if (textEntity is not null)
               {
                  string originalText = string.Empty;

                  if (isMText)
                  {
                     originalText = (textEntity as DxfMText).Text;
                  }
                  else
                  {
                     originalText = (textEntity as DxfText).Text;
                  }

                  if (!string.IsNullOrEmpty(originalText))
                  {
                     string text = originalText;

                     // Placeholders are applied in ascending Index order, each after escaping
                     // special characters. A replacement that contains another placeholder can
                     // therefore be replaced again by a later item.
                     foreach (var item in TextPlaceholders.OrderBy(key => key.Index))
                     {
                        text = text.Replace(DxfReportUtility.EscapeSpecicalChars(item.TextPlaceHolder), ReplaceNewLineCharacter(DxfReportUtility.EscapeSpecicalChars(item.TextToReplace)));
                     }

                     if (text != originalText)
                     {
                        rslt = true;
                        if (isMText)
                        {
                           (textEntity as DxfMText).Text = text;
                        }
                        else
                        {
                           (textEntity as DxfText).Text = text;
                        }

                        // Only text that actually changed is moved to the requested layer.
                        // Unchanged text keeps its catalog layer.
                        if (dxfLayerInfo is not null)
                        {
                           CadlibEntityDrawHandler.SetEntityProperties(cloneContext.TargetModel, textEntity, dxfLayerInfo);
                        }
                     }
                  }
               }
            }
         }

         return rslt;
      }

      /// <summary>
      /// CRLF becomes "\P", the MTEXT paragraph break code, so multi-line values show as separate
      /// lines in the block text. Bare LF or CR are left as they are.
      /// </summary>
      private string ReplaceNewLineCharacter(string input)
      {
         if (input.Contains("\r\n"))
         {
            input = input.Replace("\r\n", "\\P");
         }

         return input;
      }

      /// <summary>
      /// Draws the reduced segments and adds the remaining polyline. A dashed type gets the shared
      /// "DashedLine" pattern of 0.05 dash and 0.03 gap, only when the reduction target is a page
      /// model. Polylines already flushed during reduction keep the default line type.
      /// </summary>
      private static void DrawReducedLines(ReadOnlyCollection<Point> points, ILineReductionSupport lineReduction, Action<DxfPolyline2D> addAction, LineType connectionLineType)
      {
         List<Point2D> linePoints = GetReducedLinesPoints(points, lineReduction, addAction);

         if (linePoints.Count > 0)
         {
            var line = new DxfPolyline2D(linePoints);

            if (connectionLineType == LineType.Dashed)
            {
               DxfModel dxfModel = null;
               if (lineReduction is IDxfPageModel)
               {
                  var pageModel = lineReduction as IDxfPageModel;
                  if (pageModel.Model is DxfModel)
                  {
                     dxfModel = pageModel.Model as DxfModel;
                  }
                  else if (pageModel.Model is IList<IDxfPageComponent>)
                  {
                     dxfModel = (pageModel.Model as IList<IDxfPageComponent>).Last().Component as DxfModel;
                  }

                  if (dxfModel is not null)
                  {
                     DxfLineType dxfLineType = dxfModel.LineTypes.Where(lineType => lineType.Name == "DashedLine")
                                                                 .FirstOrDefault();

                     if (dxfLineType is null)
                     {
                        dxfLineType = new DxfLineType("DashedLine", new double[] { 0.05, -0.03 });
                        dxfModel.LineTypes.Add(dxfLineType);
                     }

                     line.LineType = dxfLineType;
                  }
               }
            }

            addAction(line);
         }
      }

      /// <summary>
      /// Like the line type version, but the last polyline gets a new layer object with the given
      /// name instead of one from the model's layer table. With a layer colour the line is coloured
      /// by layer, otherwise by block.
      /// </summary>
      private static void DrawReducedLines(ReadOnlyCollection<Point> points, ILineReductionSupport lineReduction, Action<DxfPolyline2D> addAction, DxfLayerInfo layerInfo)
      {
         List<Point2D> linePoints = GetReducedLinesPoints(points, lineReduction, addAction);

         if (linePoints.Count > 0)
         {
            var line = new DxfPolyline2D(linePoints);

            line.Layer = new DxfLayer(layerInfo.LayerName);
            if (layerInfo.LayerColor.HasValue)
            {
               line.Layer.Color = (WW.Cad.Model.Color)layerInfo.LayerColor.Value;
               line.Color = EntityColor.ByLayer;
            }
            else
            {
               line.Color = EntityColor.ByBlock;
            }

            addAction(line);
         }
      }

      /// <summary>
      /// Walks consecutive point pairs and records each segment in the shared line list, so every
      /// later connection on the same page or component is checked against it. Diagonal segments
      /// are always kept. A skipped segment ends the current polyline: it is flushed through
      /// addAction and a new one starts. The unflushed tail is returned to the caller.
      /// </summary>
      private static List<Point2D> GetReducedLinesPoints(ReadOnlyCollection<Point> points, ILineReductionSupport lineReduction, Action<DxfPolyline2D> addAction)
      {
         List<Point2D> linePoints = new List<Point2D>();

         for (int index = 0; index < points.Count - 1; index++)
         {
            LineSkipType skipLine = LineSkipType.NoSkip;
            Line2D currentLine = new Line2D { Start = new Point(points[index].X, points[index].Y), End = new Point(points[index + 1].X, points[index + 1].Y) };
            Line2D lineToDraw = currentLine;

            if (lineToDraw.IsHorizontal)
            {
               skipLine = ShouldSkipHorizontalLine(lineReduction, lineToDraw);
            }
            else if (lineToDraw.IsVertical)
            {
               skipLine = ShouldSkipVerticalLine(lineReduction, lineToDraw);
            }

            switch (skipLine)
            {
               // For example, after a first connection (0,0),(10,0),(10,5) is drawn, a second one
               // (2,0),(8,0),(8,-3) skips its first segment as already covered. The vertical
               // (8,0)-(8,-3) has no earlier line at x=8, so the returned points are (8,0),(8,-3).
               case LineSkipType.NoSkip:
                  if (linePoints.Count == 0)
                  {
                     linePoints.Add(lineToDraw.Start.ToPoint2D());
                  }

                  linePoints.Add(lineToDraw.End.ToPoint2D());
                  break;
               case LineSkipType.Skip:
                  if (linePoints.Count > 0)
                  {
                     addAction(new DxfPolyline2D(linePoints));
                     linePoints.Clear();
                  }

                  break;
               // An appended segment starts a new polyline from its own start and end, so it is
               // never joined to the points gathered before it.
               case LineSkipType.Append:
                  if (linePoints.Count > 0)
                  {
                     addAction(new DxfPolyline2D(linePoints));
                     linePoints.Clear();
                  }

                  linePoints.Add(lineToDraw.Start.ToPoint2D());
                  linePoints.Add(lineToDraw.End.ToPoint2D());
                  break;
            }

            lineReduction.Lines.Add(lineToDraw);
         }

         return linePoints;
      }

      /// <summary>
      /// Returns Skip when an earlier horizontal line at the same Y covers the new segment. Returns
      /// Append when the segment starts inside one, and NoSkip otherwise. With an earlier line
      /// (0,5)-(10,5), the segment (2,5)-(8,5) is Skip.
      /// </summary>
      private static LineSkipType ShouldSkipHorizontalLine(ILineReductionSupport lineReduction, Line2D lineToDraw)
      {
         LineSkipType skipLine = LineSkipType.NoSkip;
         IEnumerable<Line2D> horizontalLines = lineReduction.Lines.Where(line => line.Start.Y == lineToDraw.Start.Y && line.IsHorizontal);

         if (horizontalLines.Any())
         {
            IEnumerable<Line2D> containedLines = new List<Line2D>();

            if (lineToDraw.End.X < lineToDraw.Start.X)
            {
               // For a right-to-left segment the containment test is mirrored, because start and
               // end are swapped.
               containedLines = horizontalLines.Where(line => lineToDraw.Start.X <= line.Start.X && lineToDraw.End.X >= line.End.X);
            }
            else
            {
               containedLines = horizontalLines.Where(line => lineToDraw.Start.X >= line.Start.X && lineToDraw.End.X <= line.End.X);
            }

            if (containedLines.Any())
            {
               skipLine = LineSkipType.Skip;
            }
            else
            {
               // Of the earlier lines that contain the new start X, the longest is chosen, since
               // they are ordered by length and the last is taken. For (8,5)-(15,5) against
               // (0,5)-(10,5), the new start moves to 10 and the earlier line's end becomes 15.
               containedLines = horizontalLines.Where(line => lineToDraw.Start.X >= line.Start.X && lineToDraw.Start.X <= line.End.X).OrderBy(line => line.End.X - line.Start.X);

               if (containedLines.Any())
               {
                  Line2D lastIntersectingLine = containedLines.Last();

                  lineToDraw.Start = lastIntersectingLine.End;
                  lastIntersectingLine.End = lineToDraw.End;
                  skipLine = LineSkipType.Append;
               }
            }
         }

         return skipLine;
      }

      /// <summary>
      /// The same rules as the horizontal check, applied along Y to earlier vertical lines at the
      /// same X.
      /// </summary>
      private static LineSkipType ShouldSkipVerticalLine(ILineReductionSupport lineReduction, Line2D lineToDraw)
      {
         LineSkipType skipLine = LineSkipType.NoSkip;
         IEnumerable<Line2D> verticalLines = lineReduction.Lines.Where(line => line.Start.X == lineToDraw.Start.X && line.IsVertical);

         if (verticalLines.Any())
         {
            IEnumerable<Line2D> containedLines = new List<Line2D>();

            if (lineToDraw.End.Y < lineToDraw.Start.Y)
            {
               containedLines = verticalLines.Where(line => lineToDraw.Start.Y <= line.Start.Y && lineToDraw.End.Y >= line.End.Y);
            }
            else
            {
               containedLines = verticalLines.Where(line => lineToDraw.Start.Y >= line.Start.Y && lineToDraw.End.Y <= line.End.Y);
            }

            if (containedLines.Any())
            {
               skipLine = LineSkipType.Skip;
            }
            else
            {
               containedLines = verticalLines.Where(line => lineToDraw.Start.Y >= line.Start.Y && lineToDraw.Start.Y <= line.End.Y).OrderBy(line => line.End.Y - line.Start.Y);

               if (containedLines.Any())
               {
                  Line2D lastIntersectingLine = containedLines.Last();

                  lineToDraw.Start = lastIntersectingLine.End;
                  lastIntersectingLine.End = lineToDraw.End;
                  skipLine = LineSkipType.Append;
               }
            }
         }

         return skipLine;
      }

      /// <summary>
      /// Inserts one component's block inside another's at the point. It does nothing when either
      /// component is null or does not wrap a block.
      /// </summary>
      public void InsertComponentInComponent(IDxfPageComponent componentToInsert, IDxfPageComponent baseComponent, Point insertionPoint, ScaleFactor scaleFactor = null)
      {
         DxfBlock block = componentToInsert?.Component as DxfBlock;
         DxfBlock targetBlock = baseComponent?.Component as DxfBlock;

         if (block is null || targetBlock is null)
         {
            return;
         }

         DxfInsert insert = new DxfInsert(block, insertionPoint.ToPoint3D());
         targetBlock.Entities.Add(insert);

         if (scaleFactor is not null)
         {
            Scale(insert, scaleFactor);
         }
      }

      /// <summary>
      /// Renders a model into WPF Path objects. The ALERT note explains the colour choice. The
      /// Canvas only collects the paths, and clearing its children detaches them, because a WPF
      /// element can have only one parent and callers add the paths to their own canvas.
      /// </summary>
      private static List<Path> DrawPaths(DxfModel model)
      {
         // ALERT:
         // The color of the geometry drawn using Config.WhiteBackgroundCorrectForBackColor depends on the Background passed.
         // If the default "Black" is passed as Background, it will draw white curves, if it is "White", it will draw black curves etc.
         GraphicsConfig config = (GraphicsConfig)WW.Cad.Drawing.GraphicsConfig.WhiteBackgroundCorrectForBackColor.Clone();
         // A quarter dot per inch sets how finely curves are split into path segments.
         // GetCanvasFromDxfModel then scales the paths up by the canvas DPI.
         config.DotsPerInch = 1.0 / 4.0;
         Canvas canvas = new Canvas();
         ((System.Windows.FrameworkElement)canvas).BeginInit();
         WpfWireframeGraphics3D graphics = new WpfWireframeGraphics3D()
         {
            Config = config
         };
         graphics.CreateDrawables(model, Matrix4D.Identity);
         graphics.Draw(canvas.Children);

         List<Path> paths = canvas.Children.OfType<Path>().ToList();
         canvas.Children.Clear();

         ((System.Windows.FrameworkElement)canvas).EndInit();

         return paths;
      }

      /// <summary>
      /// Rendering is done under the static lock, so only one model is drawn at a time across all
      /// instances. The page must hold a single DxfModel.
      /// </summary>
      public IList<Path> CreatePathsFromModel(IDxfPageModel pageModel)
      {
         lock (lockObject)
         {
            var dxfModel = pageModel.Model as DxfModel;

            return DrawPaths(dxfModel);
         }
      }

      /// <summary>
      /// Expects a component that wraps a whole DxfModel, such as the entries of a component-list
      /// page. A component holding a block makes the cast give null.
      /// </summary>
      public IList<Path> CreatePathsFromComponent(IDxfPageComponent pageComponent)
      {
         lock (lockObject)
         {
            var block = pageComponent.Component as DxfModel;

            return DrawPaths(block);
         }
      }

      /// <summary>
      /// Puts the model's paths on a new canvas and scales each one by the DPI through one shared
      /// transform. The canvas is flipped vertically about its centre, because CAD Y grows upward
      /// and WPF Y grows downward. Its size is the bounds times the DPI, and with no paths an
      /// unsized empty canvas is returned.
      /// </summary>
      public Canvas GetCanvasFromDxfModel(IDxfPageModel dxfPageModel, double canvasDPI, Bounds bounds)
      {
         IList<Path> paths = CreatePathsFromModel(dxfPageModel);
         Canvas canvas = new Canvas();

         if (paths.Any())
         {
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new ScaleTransform(canvasDPI, canvasDPI));

            ((System.Windows.FrameworkElement)canvas).BeginInit();

            foreach (Path path in paths)
            {
               canvas.Children.Add(path);
               path.RenderTransform = transformGroup;
               path.Tag = null;
            }

            canvas.RenderTransformOrigin = new Point(0.5, 0.5);
            canvas.RenderTransform = new ScaleTransform(1, -1);

            ((System.Windows.FrameworkElement)canvas).EndInit();

            canvas.Width = bounds.Width * canvasDPI;
            canvas.Height = bounds.Height * canvasDPI;
            canvas.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
         }

         return canvas;
      }

      /// <summary>
      /// Renders one catalog block on its own. The block is inserted at the negated minimum corner
      /// so its content starts at the origin: MinX -2 and MinY 3 give an insertion point of (2,-3).
      /// The scratch page is then drawn at the block's size.
      /// </summary>
      public Canvas GetCanvasFromBlock(string catalogKey, string blockName, IList<OneLineTextReplacementPlaceHolder> textPlaceholders, ScaleFactor scaleFactor, double canvasDPI, DxfLayerInfo dxfLayerInfo)
      {
         IDxfPageModel dummyPageModel = CreatePageModel();
         IDxfPageComponent component = GetDxfBlock(catalogKey, blockName, dummyPageModel, textPlaceholders, dxfLayerInfo);
         Bounds calculatedBound = GetBoundsFromBounds3D(GetDxfBlockBounds(component.Component as DxfBlock, scaleFactor));
         InsertComponentInPageModel(component, dummyPageModel, new Point(-calculatedBound.MinX, -calculatedBound.MinY), null, null, scaleFactor);

         return GetCanvasFromDxfModel(dummyPageModel, canvasDPI, calculatedBound);
      }

      /// <summary>
      /// Fits the whole model into the client rectangle with GDI. The bounds corners map to
      /// (0,height) and (width,0), which flips Y, and the centre maps to the client centre, with
      /// each half size rounded down by integer division.
      /// </summary>
      public void DrawGdiGraphics(Graphics graphics, IDxfPageModel pageModel, System.Drawing.Rectangle clientSize)
      {
         GDIGraphics3D drawables = new GDIGraphics3D(WW.Cad.Drawing.GraphicsConfig.WhiteBackgroundCorrectForBackColor);
         drawables.CreateDrawables(pageModel.Model as DxfModel);

         Bounds3D bounds3D = new Bounds3D();
         Matrix4D transform = Matrix4D.Identity;
         drawables.BoundingBox(bounds3D, transform);

         if (bounds3D is not null)
         {
            Matrix4D scaleTransform = DxfUtil.GetScaleTransform(bounds3D.Corner1, bounds3D.Corner2, bounds3D.Center,
               new Point3D(0, clientSize.Height, 0), new Point3D(clientSize.Width, 0, 0), new Point3D(clientSize.Width / 2, clientSize.Height / 2, 0));
            drawables.To2DTransform = scaleTransform * transform;
         }

         drawables.Draw(graphics, clientSize);
      }

      /// <summary>
      /// Measures a table by generating it in a throwaway model, so no page is changed.
      /// </summary>
      public Bounds GetBoundsOfDxfTable(IBelridorTable table, double tableWidth, TableStyle tableStyle)
      {
         DxfModel model = new DxfModel(DxfVersion.Dxf21);
         DxfTable dxfTable = CadlibTableHandler.GenerateDxfTableInternal(table, model, tableWidth, tableStyle);
         return GetBoundsOfDxfTable(dxfTable);
      }

      /// <summary>
      /// The size is the summed column widths and row heights. The min, max and base point fields
      /// stay at their defaults.
      /// </summary>
      private Bounds GetBoundsOfDxfTable(DxfTable dxfTable)
      {
         return new Bounds()
         {
            Width = dxfTable.Columns.Sum(column => column.Width),
            Height = dxfTable.Rows.Sum(row => row.Height)
         };
      }

      /// <summary>
      /// Wraps text to the width by measuring it with the CAD text engine. While the text is too
      /// wide, it cuts back to the last space, or drops one character when no space is left. The
      /// fitted part becomes a line, and the rest is wrapped recursively. "alpha beta gamma" that
      /// is too wide but fits as "alpha beta" gives "alpha beta", a new line, then "gamma". Lines
      /// are joined with the platform newline.
      /// </summary>
      public string GenerateWrapText(string content, double maxWidth, Font font, double textHeight)
      {
         List<string> outputText = new List<string>();

         content = content.Trim();
         string subString = content;
         Bounds textExtedableBounds = GetBoundsOfText(content, font, textHeight, double.NaN);
         if (textExtedableBounds.Width > maxWidth)
         {
            while (textExtedableBounds.Width > maxWidth && subString.Length > 1)
            {
               int index = subString.LastIndexOf(" ");
               if (index == -1)
               {
                  subString = subString.Substring(0, subString.Length - 1);
               }
               else
               {
                  subString = subString.Substring(0, index);
               }

               textExtedableBounds = GetBoundsOfText(subString, font, textHeight, double.NaN);
            }

            outputText.Add(subString);

            if (content.Length > subString.Length)
            {
               // The remainder starts where the fitted part ends, so a space at the cut is removed
               // by the Trim in the recursive call.
               string remainingString = content.Substring(subString.Length, content.Length - subString.Length);
               string appendString = GenerateWrapText(remainingString, maxWidth, font, textHeight);
               outputText.Add(appendString);
            }
         }
         else
         {
            outputText.Add(subString);
         }

         return string.Join(Environment.NewLine, outputText);
      }

      /// <summary>
      /// Copies all three scale components onto the insert, replacing any earlier scale.
      /// </summary>
      private void Scale(DxfInsert insertEntity, ScaleFactor scaleFactor)
      {
         Vector3D scale = new Vector3D(scaleFactor.X, scaleFactor.Y, scaleFactor.Z);
         insertEntity.ScaleFactor = scale;
      }

      private WW.Math.Bounds3D GetDxfBlockBounds(DxfBlock block, ScaleFactor scaleFactor = null)
      {
         var dummyModel = (DxfModel)(CreatePageModel().Model);
         // Source and target are the same scratch model, and the cloned block is added there.
         // Measuring then adds a temporary insert to the scratch model only, never to the block's
         // real model. Failed reference resolution is ignored.
         CloneContext cloneContext = new CloneContext(dummyModel, dummyModel, ReferenceResolutionType.CloneMissing);
         DxfBlock sourceBlock = (DxfBlock)block.Clone(cloneContext);

         try
         {
            cloneContext.ResolveReferences();
         }
         catch
         {
         }

         dummyModel.Blocks.Add(sourceBlock);
         return CalculateDxfBlockBounds(dummyModel, sourceBlock, scaleFactor);
      }

      /// <summary>
      /// Inserts the block at its own base point, applies the optional scale and measures that
      /// insert alone. Returns null when nothing gave bounds, for example an empty block.
      /// </summary>
      private Bounds3D CalculateDxfBlockBounds(DxfModel model, DxfBlock block, ScaleFactor scaleFactor = null)
      {
         DxfInsert insert = new DxfInsert(block, new Point3D(block.BasePoint.X, block.BasePoint.Y, block.BasePoint.Z));
         model.Entities.Add(insert);

         if (scaleFactor is not null)
         {
            Scale(insert, scaleFactor);
         }

         BoundsCalculator boundsCalc = new BoundsCalculator();
         boundsCalc.GetBounds(model, insert);
         Bounds3D bound = boundsCalc.Bounds;

         if (!bound.Initialized)
         {
            return null;
         }

         return bound;
      }

      /// <summary>
      /// Uses the catalog placeholder block, cloned with empty placeholders into the model, and
      /// renames it to the block name asked for.
      /// </summary>
      private DxfBlock GetDummyBlockReference(string catalogKey, string blockName, DxfModel model, DxfBlock block)
      {
         block = GetDxfBlock_Internal(catalogKey, "PlaceholderBlockGangable", model, new List<OneLineTextReplacementPlaceHolder>(), null, null);
         block.Name = blockName;
         return block;
      }

      /// <summary>
      /// Converts library bounds into the app's Bounds, and returns all zeros when nothing was
      /// measured. When the content lies wholly right of X=0, the width is counted from the origin:
      /// X from 2 to 10 gives Width 10 and MinX 0. From -3 to 7 it gives Width 10 and MinX -3.
      /// </summary>
      private static Bounds GetBoundsFromBounds3D(Bounds3D calculatedBound)
      {
         Bounds returnBound = new Bounds();

         if (calculatedBound is not null && calculatedBound.Initialized)
         {
            returnBound.Height = calculatedBound.Delta.Y;
            returnBound.MaxY = calculatedBound.Max.Y;
            returnBound.MinY = calculatedBound.Min.Y;

            if (calculatedBound.Min.X > 0)
            {
               returnBound.Width = calculatedBound.Max.X;
               returnBound.MinX = 0;
            }
            else
            {
               returnBound.Width = calculatedBound.Delta.X;
               returnBound.MinX = calculatedBound.Min.X;
            }
         }

         return returnBound;
      }

      /// <summary>
      /// Adds an image definition and a top-level image entity at the origin of the page's
      /// DxfModel. Only the file name is stored, and the pixel size falls back to 1 by 1. Each call
      /// adds a new definition, even for the same image.
      /// </summary>
      public void InsertImageExternalReference(string imagePath, IDxfPageModel pageModel, Size size, Size? defaultPixelSize, string layerName = null)
      {
         DxfModel model = (DxfModel)pageModel.Model;

         DxfImageDef imageDef = new DxfImageDef(model);
         imageDef.Filename = System.IO.Path.GetFileName(imagePath);
         imageDef.Size = new WW.Math.Size2D(size.Width, size.Height);
         if (defaultPixelSize.HasValue)
         {
            imageDef.DefaultPixelSize = new WW.Math.Size2D(defaultPixelSize.Value.Width, defaultPixelSize.Value.Height);
         }
         else
         {
            imageDef.DefaultPixelSize = new WW.Math.Size2D(1, 1);
         }
         imageDef.ImageIsLoaded = true;
         model.Images.Add(imageDef);

         DxfImage image = new DxfImage();
         if (!string.IsNullOrEmpty(layerName))
         {
            CadlibEntityDrawHandler.SetEntityProperties(model, image, new DxfLayerInfo(layerName));
         }
         image.ImageDef = imageDef;
         image.InsertionPoint = new Point3D(0, 0, 0);
         image.ImageDisplayFlags = ImageDisplayFlags.ShowImage;
         image.SetDefaultBoundaryVertices();

         model.Entities.Add(image);
      }

      /// <summary>
      /// Maps Arial styles to their Windows font file names: bold gives "Arialbd.ttf", italic gives
      /// "Ariali.ttf", and both give "Arialbi.ttf", because the combined check runs last. Any other
      /// font name is returned unchanged.
      /// </summary>
      private string GetWindowsFontFileName(Font font)
      {
         string windowFont = font.Name;

         if (font.Name == "Arial")
         {
            if (font.Bold)
            {
               windowFont = string.Format("{0}bd.ttf", font.Name);
            }

            if (font.Italic)
            {
               windowFont = string.Format("{0}i.ttf", font.Name);
            }

            if (font.Bold && font.Italic)
            {
               windowFont = string.Format("{0}bi.ttf", font.Name);
            }
         }

         return windowFont;
      }

      /// <summary>
      /// Change the base point placements of the block to Center/BottomLeft/BottomCenter
      /// </summary>
      /// <param name="block"></param>
      /// <param name="bounds"></param>
      /// <param name="blockBasePosition"></param>
      private void ChangeBlockBasePointPosition(DxfBlock block, Bounds bounds, DxfBlockBasepointPositon blockBasePosition = DxfBlockBasepointPositon.Unknown)
      {
         // With bounds MinX 2, MinY 1, width 4 and height 6: Centre gives (4,4) and keeps the
         // current Z, BottomLeft gives (2,1), BottomCenter gives (4,1). The last two reset Z to 0.
         switch (blockBasePosition)
         {
            case DxfBlockBasepointPositon.Centre:
               {
                  block.BasePoint = new Vector3D(bounds.MinX + (bounds.Width / 2), bounds.MinY + (bounds.Height / 2), block.BasePoint.Z);
                  break;
               }

            case DxfBlockBasepointPositon.BottomLeft:
               {
                  block.BasePoint = new Vector3D(bounds.MinX, bounds.MinY, 0);
                  break;
               }

            case DxfBlockBasepointPositon.BottomCenter:
               {
                  block.BasePoint = new Vector3D(bounds.MinX + (bounds.Width / 2), bounds.MinY, 0);
                  break;
               }
            default:
               {
                  break;
               }
         }
      }

      /// <summary>
      /// The state is added to the name only when it is set and was found, so "Breaker" with found
      /// state "Open" gives "Breaker_Open". Otherwise the plain name is used.
      /// </summary>
      private string GetActualBlockName(ReportBlockInfo blockInfo)
      {
         if (!string.IsNullOrEmpty(blockInfo.State) && blockInfo.IsStateFound)
         {
            return string.Format("{0}_{1}", blockInfo.BlockName, blockInfo.State);
         }
         else
         {
            return blockInfo.BlockName;
         }
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Disposing clears the static cache shared by all instances, so other live instances read
      /// their catalogs again on next use.
      /// </summary>
      private void Dispose(bool isDisposing)
      {
         if (!isDisposed)
         {
            if (isDisposing)
            {
               // Cleanup Cache
               modelCache.Clear();
            }

            isDisposed = true;
         }
      }

      /// <summary>
      /// Function to copy or creates new layer and add to DXF
      /// </summary>
      /// <param name="targetModel">Model in which layer need to be copied</param>
      /// <param name="dxfLayerInfo">Layer Info</param>
      /// <returns>Instance of DxfLayer</returns>
      public DxfLayer AddLayerToDXF(DxfModel targetModel, DxfLayerInfo dxfLayerInfo)
      {
         // Returns the target's existing layer when the name is already there. Otherwise the layer
         // is cloned from the catalog drawing, if a source key is given and it has the layer, or
         // built new. An empty layer name returns null and adds nothing.
         DxfLayer layer = null;

         //Done to prevent creation of null empty layers
         if (!string.IsNullOrEmpty(dxfLayerInfo.LayerName))
         {
            if (targetModel.Layers.Count < 1 || !targetModel.Layers.Keys.Contains(dxfLayerInfo.LayerName))
            {
               if (!string.IsNullOrEmpty(dxfLayerInfo.SourceCatalogKey))
               {
                  DxfModel sourceModel = ReadModel("Default", dxfLayerInfo.SourceCatalogKey).Model as DxfModel;
                  if (sourceModel.Layers.Count > 0 && sourceModel.Layers.Keys.Contains(dxfLayerInfo.LayerName))
                  {
                     DxfLayer sourceLayer = sourceModel.Layers[dxfLayerInfo.LayerName];
                     CloneContext cloneContext = new CloneContext(sourceModel, targetModel, ReferenceResolutionType.CloneMissing);
                     // A layer cloned from the catalog keeps its catalog settings. The requested
                     // enabled state and colour are applied only to a newly built layer.
                     layer = (DxfLayer)sourceLayer.Clone(cloneContext);
                  }
               }

               if (layer is null)
               {
                  layer = new DxfLayer(dxfLayerInfo.LayerName);
                  layer.Enabled = dxfLayerInfo.IsEnabled;
                  if (dxfLayerInfo.LayerColor.HasValue)
                  {
                     layer.Color = (WW.Cad.Model.Color)dxfLayerInfo.LayerColor.Value;
                     // The alpha channel of the requested colour becomes the layer's transparency.
                     layer.Transparency = Transparency.Create(dxfLayerInfo.LayerColor.Value.A);
                  }
               }

               targetModel.Layers.Add(layer);
            }
            else
            {
               layer = targetModel.Layers[dxfLayerInfo.LayerName];
            }
         }

         return layer;
      }

      /// <summary>
      /// Result of checking one segment against earlier lines: NoSkip draws it as part of the
      /// current polyline, Skip drops it as already drawn, and Append draws its trimmed remainder
      /// as a new polyline.
      /// </summary>
      private enum LineSkipType
      {
         NoSkip,
         Skip,
         Append
      }
   }
}
