/*
 * Writes CadLib page models to disk in three ways. PDF pages are scaled onto a rotated letter
 * sheet. Single DXF files are written one per page, named through a caller callback. Merged DXF
 * files clone successive pages into a fresh model at grid offsets and write it out every
 * NumberOfPagesToGroup pages. GetModelPosition computes each page's offset from the first page's
 * bounds, and GetBaseModel copies and translates the entities, then disposes the source model.
 * ExportMergedDxf drives that loop and reports percentage progress.
 */
using System.IO;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Drawing.Printing;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;

namespace Belridor.Gulliver.OneLineDrawLibrary.Cadlib
{
    using WW.Cad.Base;
    using WW.Cad.Drawing;
    using WW.Cad.IO;
    using WW.Cad.Model;
    using WW.Math;

    internal class CadlibExportHandler
    {
        /// <summary>
        /// Fraction of the viewport height added as extra height in CreateInitialVPort. Example: a
        /// height of 100 becomes 140.
        /// </summary>
        private const double ViewPortMargin = 0.4;
        private const DxfVersion SupportedDxfVersion = (DxfVersion)21;
        private const string dxfFileExtension = ".dxf";
        private const string pdfFileExtension = ".pdf";

        /// <summary>
        /// Exports each page in list order through the single-page overload, passing the same
        /// `path` every time.
        /// </summary>
        internal static void ExportPDF(IList<IDxfPageModel> pageModelList, string path)
        {
            foreach (var pageModel in pageModelList)
            {
                ExportPDF(pageModel, path);
            }
        }

        internal static void ExportPDF(IDxfPageModel pageModel, string path)
        {
            var dxfModel = pageModel.Model as DxfModel;
            // The PDF name is taken from `path` without its extension, keeping its directory, and
            // ".pdf" is appended when the file is created.
            var pdfFileName = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetFileNameWithoutExtension(path));
            var boundsCalculator = new BoundsCalculator();
            boundsCalculator.GetBounds(dxfModel);
            Stream stream;
            var viewBound= boundsCalculator.Bounds;
            var paperSize = PaperSizes.GetPaperSize(PaperKind.LetterRotated);
            // Dividing by 100 turns the paper size into inches, and ×72 later turns inches into
            // PDF points. Example: rotated letter gives 11 × 8.5 in, which is 792 × 612 pt, and
            // the 0.5 in margin is 36 pt.
            var paperWidth = paperSize.Width / 100.0f;
            var paperHeight = paperSize.Height / 100.0f;
            var margin = 0.5f;
            // Maps the drawing bounds into the sheet area inside the margins, from (36,36) to
            // (756,576) pt for letter. The drawing's top-centre (bounds centre X, Corner2.Y) is
            // anchored to the sheet's top-centre at (396, 576).
            var matrix = DxfUtil.GetScaleTransform(viewBound.Corner1, viewBound.Corner2, new Point3D(viewBound.Center.X,viewBound.Corner2.Y,0),
                        new Point3D(new Vector3D(margin, margin, 0) * 72),
                        new Point3D(new Vector3D(paperWidth - margin, paperHeight - margin, 0) * 72),
                         new Point3D(new Vector3D(paperWidth / 2, paperHeight - margin, 0) * 72));
            // The shared preset is cloned so that changing DotsPerInch does not alter the static
            // configuration for other users.
            var graphicsConfig = (GraphicsConfig)GraphicsConfig.WhiteBackgroundCorrectForBackColor.Clone();
            graphicsConfig.DotsPerInch = 0.25;
            using FileStream pdfStream = File.Create(pdfFileName + pdfFileExtension);
            stream = pdfStream;
            var pdfExporter = new PdfExporter(stream);
            pdfExporter.DrawPage(dxfModel, graphicsConfig, matrix, paperSize);
            pdfExporter.EndDocument();
        }

        /// <summary>
        /// `path` is a directory here. Page numbers passed to the callback start at 1, so two pages
        /// give files named from callback(1) and callback(2).
        /// </summary>
        internal static void ExportDxf(IList<IDxfPageModel> modelList, string path, Func<int, string> getFileNameForPage)
        {
            int pageNumer = 0;
            foreach (var model in modelList)
            {
                pageNumer++;
                string fileName = getFileNameForPage.Invoke(pageNumer) + dxfFileExtension;
                fileName = Path.Combine(path, fileName);
                ExportDxf(model, fileName);
            }
        }

        /// <summary>
        /// Adds an "*Active" viewport sized to `vPortSize` to the model before writing it.
        /// </summary>
        internal static void ExportDxf(IDxfPageModel model, string path, System.Windows.Size vPortSize)
        {
            var dxfModel = model.Model as DxfModel;
            CreateInitialVPort(dxfModel, vPortSize);
            DxfWriter.Write(path, dxfModel);
        }

        internal static void ExportDxf(IDxfPageModel model, string path)
        {
            var dxfModel = model.Model as DxfModel;
            DxfWriter.Write(path, dxfModel);
        }

        /// <summary>
        /// Merges pages into grouped DXF files. When all pages fit in one group, `path` is used
        /// unchanged as the file name; otherwise it is a directory and the first file is named from
        /// callback(0). An empty list throws at modelList[0], and a NumberOfPagesToGroup of 0
        /// throws at the modulo. Every page is positioned using the size of the first page's
        /// bounds.
        /// </summary>
        internal static void ExportMergedDxf(IList<IDxfPageModel> modelList, string path, Func<int, string> getFileNameForPage, ExportParameters exportParameters, Action<ProgressEventArgs> progressCallback )
        {
            int pageNumber = 0;
            string fileName = path;
            IDxfPageModel baseModel = new DxfPageModel(new DxfModel(SupportedDxfVersion), pageNumber);
            if (exportParameters.NumberOfPagesToGroup < modelList.Count)
            {
                fileName = getFileNameForPage.Invoke(pageNumber) + dxfFileExtension;
                fileName = Path.Combine(path, fileName);
            }
            Point3D position = new Point3D();
            var boundsCalculator = new BoundsCalculator();
            boundsCalculator.GetBounds(modelList[0].Model as DxfModel);
            var pageBounds = boundsCalculator.Bounds;
            // Progress starts at 0 and then rises once per page as ceil((index+1)·100/count).
            // Example: 3 pages report 34, 67 and 100.
            if (progressCallback != null)
            {
                var progressEventArg = new ProgressEventArgs(0);
                progressCallback.Invoke(progressEventArg);
            }
            for (int index = 0; index < modelList.Count; index++)
            {
                    // `pageNumber` is the slot within the current group, not the overall index, so
                    // positions restart at the origin for each output file.
                    position = GetModelPosition(modelList[index].Model as DxfModel, position, exportParameters, pageNumber, pageBounds);
                    baseModel = GetBaseModel(baseModel, modelList[index], position);
                    pageNumber++;
                    // A file is written when the group is full or the last page has been added.
                    // Example: with a group of 4 and 6 pages, writes happen after pages 4 and 6.
                    if (pageNumber % exportParameters.NumberOfPagesToGroup == 0 || index + 1 == modelList.Count)
                    {
                        ExportDxf(baseModel, fileName);
                        // Pages already merged were disposed by GetBaseModel, so the entries in
                        // `modelList` are not usable after this call.
                        baseModel = new DxfPageModel(new DxfModel(SupportedDxfVersion), pageNumber);
                        // The next file's name comes from the number of pages written so far.
                        // Example: with a group of 4, the second file is named from
                        // callback(4).
                        fileName = getFileNameForPage.Invoke(index + 1) + dxfFileExtension;
                        fileName = Path.Combine(path, fileName);
                        position = new Point3D();
                        pageNumber = 0;
                    }
                    if (progressCallback != null)
                    {
                        var progressEventArg = new ProgressEventArgs(Math.Ceiling((index+1)*100.0/ modelList.Count));
                        progressCallback.Invoke(progressEventArg);
                    }
            }
        }

        /// <summary>
        /// Centres the viewport on the page rectangle and sets its height with the margin added.
        /// Example: 200 × 100 gives centre (100,50), height 140 and aspect ratio 2. A zero height
        /// makes the aspect ratio division produce an infinite or NaN value.
        /// </summary>
        private static void CreateInitialVPort(DxfModel dxfModel, System.Windows.Size vPortSize)
        {
            var vPort = new WW.Cad.Model.Tables.DxfVPort("*Active");
            var margin = vPortSize.Height * ViewPortMargin;
            vPort.Height = vPortSize.Height + margin;
            vPort.AspectRatio = vPortSize.Width / vPortSize.Height;
            var center = new Point2D(vPortSize.Width / 2, vPortSize.Height / 2);
            vPort.Center = center;
            dxfModel.VPorts.Add(vPort);
        }

        private static IDxfPageModel GetBaseModel(IDxfPageModel baseModel, IDxfPageModel modelToBeMerged, Point3D position)
        {
            var dxfModel = baseModel.Model as DxfModel;
            var modelTobeMerged = modelToBeMerged.Model as DxfModel;
            // RenameClashingBlocks lets identically named blocks from different pages coexist in
            // the merged model. ResolveReferences runs only after every entity has been cloned, so
            // references between cloned entities can be reconnected.
            var cloneContext = new CloneContext(modelTobeMerged, dxfModel, (ReferenceResolutionType)1);
            cloneContext.RenameClashingBlocks = true;
            var transformConfig = new TransformConfig();
            // Each clone is shifted by the grid offset in X and Y only, while Z stays unchanged.
            var transformationMatrix = Transformation4D.Translation(position.X, position.Y, 0);
            foreach (var entity in modelTobeMerged.Entities)
            {
                var cloneEntity = (DxfEntity)entity.Clone(cloneContext);
                cloneEntity.TransformMe(transformConfig, transformationMatrix); 
                dxfModel.Entities.Add(cloneEntity);
            }
            cloneContext.ResolveReferences();
            // The source model is disposed here, so callers must not use it afterwards. The
            // returned object is the same `baseModel` that was passed in.
            modelTobeMerged.Dispose();
            return baseModel;
        }

        /// <summary>
        /// Turns a slot number into a grid offset using the page bounds size plus margins. Only X
        /// and Y of the incoming point are replaced.
        /// </summary>
        private static Point3D GetModelPosition(DxfModel model, Point3D point3D, ExportParameters exportParameters, int pageNumber, Bounds3D bounds)
        {
            int row = 0;
            int column = 0;
            if (exportParameters.ItemsLayoutOrientation == ItemsLayoutOrientation.LeftToRight ||
              exportParameters.ItemsLayoutOrientation == ItemsLayoutOrientation.RightToLeft)
            {
                // Row-major filling. Example: with MaxPagesPerRowOrColumn 3, slot 5 gives row 1
                // and column 2; the column-major branch below gives row 2 and column 1 for the
                // same slot.
                row = pageNumber / exportParameters.MaxPagesPerRowOrColumn;
                column = pageNumber % exportParameters.MaxPagesPerRowOrColumn;
            }
            else if (exportParameters.ItemsLayoutOrientation == ItemsLayoutOrientation.TopToBottom ||
              exportParameters.ItemsLayoutOrientation == ItemsLayoutOrientation.BottomToTop)
            {
                row = pageNumber % exportParameters.MaxPagesPerRowOrColumn;
                column = pageNumber / exportParameters.MaxPagesPerRowOrColumn;
            }

            // Example: with bounds 10 × 8, margins 2, row 1 and column 2, X = 20 + 4 = 24 and Y =
            // −(8 + 2) = −10. Rows therefore go downward by default.
            point3D.X = (bounds.Delta.X * column) + ((column == 0) ? 0 : exportParameters.HorizontalMargin * column);
            point3D.Y = -1* ((bounds.Delta.Y * row) + ((row == 0) ? 0 : exportParameters.VerticalMargin * row));
            // BottomToTop flips Y positive so rows stack upward. RightToLeft below flips X so
            // columns run leftward.
            if (exportParameters.ItemsLayoutOrientation == ItemsLayoutOrientation.BottomToTop)
            {
                point3D.Y = -1 * point3D.Y;
            }
            if (exportParameters.ItemsLayoutOrientation == ItemsLayoutOrientation.RightToLeft)
            {
                point3D.X = -1 * point3D.X;
            }
            return point3D;
        }
    }
}
