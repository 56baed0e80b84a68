/*
 * Writes a WPF element into a new temporary XPS file and returns the file's path so that other
 * programs can open it.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Windows;
using System.Windows.Xps.Packaging;

namespace Belridor.Gulliver.Infrastructure
{
    public class XpsUtilities
    {
        /// <summary>
        /// This function will create the current template as a Fixed Document of type Xps with a temporary file path. This function has been created so that
        /// any third party software that takes in Xps documents as path can be invoked directly and shown in their viewer.. E.G. In LID Recolor
        /// </summary>
        /// <param name="content"></param>
        /// <returns>Path to a temporary Xps Document</returns>
        public static string GetXpsDocumentPath(FrameworkElement content)
        {
            // The caller owns the returned file; nothing here deletes it.
            string filePath = TempFile.GetTempFileName(".xps");
            var fileXps = System.IO.Packaging.Package.Open(filePath, System.IO.FileMode.Create);
            XpsDocument xpsCacheDoc = null;
            try
            {
                xpsCacheDoc = new XpsDocument(fileXps);
                var xpsWriter = XpsDocument.CreateXpsDocumentWriter(xpsCacheDoc);
                xpsWriter.Write(content);
            }
            finally
            {
                // The XPS document is closed before its package so all written parts are flushed
                // before the path is returned.
                if (xpsCacheDoc != null)
                {
                    xpsCacheDoc.Close();
                }
                fileXps.Close();
            }
            return filePath;
        }
    }
}
