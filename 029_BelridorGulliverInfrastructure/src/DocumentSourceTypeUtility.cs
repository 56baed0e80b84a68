/*
 * Declared nowhere in the first commit; written from its callers (007's ProjectUtility and
 * FloorplanFileClient, 047's report export): the kind of a floor-plan source file, told by its
 * extension. The kinds are those that 020's import offers (FloorPlanImportManager.FileFilter): a PDF,
 * or a JPEG or PNG image; any other file is None.
 */
using System;
using System.IO;

namespace Belridor.Gulliver.Infrastructure
{
    public static class DocumentSourceTypeUtility
    {
        public static DocumentSourceType GetDocumentSourceType(string path)
        {
            switch (System.IO.Path.GetExtension(path ?? string.Empty).ToLowerInvariant())
            {
                case ".pdf":
                    return DocumentSourceType.PDF;
                case ".jpeg":
                case ".jpg":
                case ".png":
                    return DocumentSourceType.Image;
                default:
                    return DocumentSourceType.None;
            }
        }
    }
}
