/*
 * Builds a zip of the project's floor-plan background images and uploads it to the file server.
 * PublishFileInternal copies each existing floor-plan image into a FloorplanImages folder under a
 * temporary directory twice: once as a PNG named after the graphical item's Id, and once under its
 * original file name. It raises a progress event per image. It then writes ProjectMetaData.xml
 * into the same folder, zips the folder and returns the result of FileServer.PutFile on the zip
 * stream. One shared instance holds the cancel flag that CancelPublish sets and the publish loop
 * checks.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Common;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml;
using WebSupergoo.ABCpdf13.Internal;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Implementation of FloorplanFileClient
    /// </summary>
    [BelridorLogging]
    public class FloorplanFileClient : FileClient
    {
        /// <summary>
        /// Shared instance. Reset replaces it, so event handlers and a cancel request on the old
        /// instance no longer reach the new one.
        /// </summary>
        private static FloorplanFileClient instance = new FloorplanFileClient();
        /// <summary>
        /// Set by CancelPublish and read by the publish loop. It is cleared when a publish starts,
        /// so a cancel sent before that is lost.
        /// </summary>
        private bool isPublishCancelled;

        public delegate void FloorplanPublishProgressEventDelegate(object sender, FloorplanPublishProgressEventArgs floorplanPublishEventArgs);

        public event FloorplanPublishProgressEventHandler FloorplanPublishProgress;


        /// <summary>
        /// Private constructor to prevent instantiation
        /// </summary>
        private FloorplanFileClient() : base(FileType.FloorplanImages)
        {
        }

        /// Gets an instance of FloorplanFileClient
        public static FloorplanFileClient Instance
        {
            get
            {
                return instance;
            }
        }

        //To reset singleton instance
        public static void Reset()
        {
            instance = new FloorplanFileClient();
        }

        /// <summary>
        /// Sets up the publish.
        /// Publishes the floorplan images if this client can publish; otherwise returns a failure result.
        /// </summary>
        public FilePublishResult PublishFile(string filePath, bool isTransformationRequired)
        {
            if (CanPublish() == true)
            {
                return PublishFileInternal(filePath, isTransformationRequired);
            }
            else
            {
                return FilePublishResult.FloorplanImagePublishFailureNotInFileShareMode;
            }
        }

        /// <summary>
        /// Publishes the file.
        /// </summary>
        /// <returns>Result indicating whether the file was successfully published or not.</returns>
        protected FilePublishResult PublishFileInternal(string filePath, bool isTransformationRequired)
        {
            FilePublishResult result = FilePublishResult.PublishSucceded;
            isPublishCancelled = false;

            // All working files live under this temporary directory. The early returns inside the
            // block leave through this using, so it is disposed on every path.
            using (var tempDirectory = new TempDirectory())
            {
                int counter = 0;
                string floorplanImagesPath = System.IO.Path.Combine(tempDirectory.DirectoryName, "FloorplanImages");
                System.IO.Directory.CreateDirectory(floorplanImagesPath);
                DirectoryInfo directory = new DirectoryInfo(floorplanImagesPath);
                // Counts only floor-plan items that have an image path and whose file exists,
                // which are the items the loop below writes and counts in counter.
                int totalImages = Project.Fetch().GetFloorPlanGraphicalItems().Count(gSheet => gSheet.DrawingData.ImagePath != null && File.Exists(System.IO.Path.Combine(GulliverConfiguration.Instance.ImageDirectory, gSheet.DrawingData.ImagePath)));

                // Items without an image path are skipped here; items whose file does not exist
                // are skipped just below.
                foreach (var gSheet in Project.Fetch().GetFloorPlanGraphicalItems().Where(gSheet => gSheet.DrawingData.ImagePath != null))
                {
                    string path = System.IO.Path.Combine(GulliverConfiguration.Instance.ImageDirectory, gSheet.DrawingData.ImagePath);

                    if (File.Exists(path) == true)
                    {
                        // Cancellation is checked once per existing image, before work on it
                        // starts, so an image already being processed still finishes.
                        if (this.isPublishCancelled == true)
                        {
                            return FilePublishResult.PublishAborted;
                        }
                        // The source type decides the path. A bitmap file is read directly; a PDF
                        // is rendered as the page stored in the item's drawing data, which must
                        // then be a FloorPlanImage.
                        DocumentSourceType type = DocumentSourceTypeUtility.GetDocumentSourceType(path);
                        try
                        {
                            // Naming by item Id gives each graphical item its own PNG, even when
                            // several items point at the same source file.
                            string imageName = System.IO.Path.Combine(directory.FullName, gSheet.Id.ToString()) + ".png";

                            //Need to convert the images for display on the server.
                            if (isTransformationRequired == true)
                            {
                                // With transformation, BitmapConverter writes imageName; without
                                // it, System.Drawing re-encodes the source as PNG. Any other
                                // source type throws NotImplementedException, which the
                                // PDFException handler does not catch, so that exception leaves
                                // the method.
                                switch (type)
                                {
                                    case DocumentSourceType.Image:
                                        BitmapConverter.Convert(path, imageName);
                                        break;
                                    case DocumentSourceType.PDF:
                                        MemoryStream memoryStream = new MemoryStream(DocumentFactory.GetDocument(path).GetPageImage(((FloorPlanImage) gSheet.DrawingData).PageNumber));
                                        BitmapConverter.Convert(memoryStream, imageName);
                                        break;
                                    default:
                                        throw new NotImplementedException();
                                }
                            }
                            else
                            {
                                switch (type)
                                {
                                    case DocumentSourceType.Image:
                                        using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
                                        {
                                            using (Image image = Image.FromStream(fileStream))
                                            {
                                                image.Save(imageName, ImageFormat.Png);
                                            }
                                        }
                                        break;
                                    case DocumentSourceType.PDF:
                                        using (Image image = Image.FromStream(new MemoryStream(DocumentFactory.GetDocument(path).GetPageImage(((FloorPlanImage) gSheet.DrawingData).PageNumber))))
                                        {
                                            image.Save(imageName, ImageFormat.Png);
                                        }
                                        break;
                                    default:
                                        throw new NotImplementedException();
                                }
                            }
                            // Counts only images written without error; the progress event reports
                            // this count.
                            counter++;
                        }
                        catch (PDFException e)
                        {
                            // Only PDF errors end the publish with PDFException; other
                            // exceptions propagate to the caller.
                            Log.LogError(e, "PDFException occurred while processing {FloorplanImagePath}", path);
                            return FilePublishResult.PDFException;
                        }
                        // Progress is raised after the PNG is written and before the original file
                        // is copied.
                        this.RaiseFloorplanPublishProgressEvent(this, counter, totalImages);
                        // The original file is also copied in under its own name, with overwrite
                        // on. A source shared by several items therefore appears once.
                        FileManager.Copy(path, System.IO.Path.Combine(directory.FullName, System.IO.Path.GetFileName(path)), true);
                    }
                }

                // Written into the image folder before zipping, so the metadata ends up inside the
                // archive.
                CreateProjectMetadata(floorplanImagesPath);
                // The zip is placed beside the FloorplanImages folder, not inside it, so the
                // archive is not among its own contents.
                string zipFileName = System.IO.Path.Combine(tempDirectory.DirectoryName, "Floorprlan Images.zip");
                Zip(zipFileName, System.IO.Path.Combine(tempDirectory.DirectoryName, "FloorplanImages"));

                // The zip is opened only after Zip returns, and the stream stays open for the
                // whole upload.
                using (FileStream fileStream = new FileStream(zipFileName, FileMode.Open))
                {
                    result = FileServer.PutFile(fileStream, MonitorClient.GetInstance);
                }
                return result;
            }
        }

        // ProjectMetaData.xml file is created manually
        private static void CreateProjectMetadata(string destinationDirectoryPath)
        {
            // The GUI version's major and minor must fit in a byte (0–255) and its build in a
            // ushort; otherwise Convert throws OverflowException.
            Version currentGUIVersion = Project.GetGUIVersion();
            DatabaseVersion version = new DatabaseVersion(Convert.ToByte(currentGUIVersion.Major), Convert.ToByte(currentGUIVersion.Minor), Convert.ToUInt16(currentGUIVersion.Build));

            XmlDocument doc = new XmlDocument();
            var metaData = doc.CreateXmlDeclaration("1.0", "utf-8", null);

            // The saved file has the form ProjectMetaData containing a project element with
            // version and id attributes and a floorplanBackgroundImages element with an id
            // attribute, preceded by a utf-8 declaration inserted before the root.
            XmlNode rootElement = doc.CreateElement("ProjectMetaData");
            doc.AppendChild(rootElement);
            doc.InsertBefore(metaData, rootElement);

            XmlNode projectNode = doc.CreateElement("project");

            XmlAttribute attribute = doc.CreateAttribute("version");
            attribute.Value = version.ToString();
            projectNode.Attributes?.Append(attribute);

            attribute = doc.CreateAttribute("id");
            attribute.Value = Project.Fetch().Guid.ToString();
            projectNode.Attributes?.Append(attribute);
            rootElement.AppendChild(projectNode);

            XmlNode floorplanBackgrounfImagesNode = doc.CreateElement("floorplanBackgroundImages");
            attribute = doc.CreateAttribute("id");
            // A new id is generated on every publish, so it differs between uploads of the same
            // project.
            attribute.Value = GuidGenerator.NewGuid().ToString();
            floorplanBackgrounfImagesNode.Attributes?.Append(attribute);
            rootElement.AppendChild(floorplanBackgrounfImagesNode);
            // Save xml project metadata file to desired location
            doc.Save(System.IO.Path.Combine(destinationDirectoryPath, "ProjectMetaData.xml"));
        }

        /// <summary>
        /// Cancels the publish.
        /// </summary>
        public void CancelPublish()
        {
            this.isPublishCancelled = true;
        }

        /// <summary>
        /// Determines whether the file client is capable of publishing.
        /// </summary>
        /// <returns>true if the file client can publish; otherwise, false.</returns>
        protected override bool CanPublish()
        {
            // Always true, so PublishFile always goes on to PublishFileInternal.
            return true;
        }

        /// <summary>
        /// Zip the source foldre contents in to torget file
        /// </summary>
        /// <param name="zipFile"> target zip file name with extension </param>
        /// <param name="sourceFolder">Source folder to be zipped</param>
        protected void Zip(string zipFile, string sourceFolder)
        {
            // The provider takes the source folder first and the target zip second, which is the
            // reverse of this method's parameter order.
            Singleton<ZipServiceProvider>.Instance.GetZipProvider().Zip(sourceFolder, zipFile, false, null);
        }

        /// <summary>
        /// Helper method to raise the FilePublishProgress event
        /// </summary>
        private void RaiseFloorplanPublishProgressEvent(object sender, int imagesTransfromed, int totalImages)
        {
            // Check if the clients have subscribed for the event
            if (this.FloorplanPublishProgress != null)
            {
                // Initialize event args
                FloorplanPublishProgressEventArgs eventArgs = new FloorplanPublishProgressEventArgs(imagesTransfromed, totalImages);
                // Invoke the event on all subscribers
                this.FloorplanPublishProgress.Invoke(sender, eventArgs);
            }
        }

        #region Logging Helpers
        private static ILogger<FloorplanFileClient> Log
        {
            get { return BelridorLogging<FloorplanFileClient>.Log; }
        }
        #endregion Logging Helpers
    }
}
