/*
 * Shared base for report paginators. It holds the report document, the page count that subclasses
 * fill in, a start number set from outside for numbering, and a path generator that turns the
 * paginator into export paths.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.Utilities;


namespace Belridor.Gulliver.QuantumResi.Reports
{
	public abstract class Paginator : DocumentPaginator
    {
        protected ReportDocumentBase document;
        protected ThreadSafeDictionary<int, WeakReference> visualCache = new ThreadSafeDictionary<int, WeakReference>();
        protected int pageCount;

        public abstract FixedPage GetFixedPage(int pageNumber);
        public abstract Visual GetVisual(int pageNumber);

        public int StartPageNumber { get; set; }

		public bool PrintPageNumbers { get; set; }

        public ReportDocumentBase Document
        {
            get
            {
                return document;
            }
        }

        public IExportablePathGenerator ExportablePathGenerator { get; set; }

        public override int PageCount
        {
            get { return this.pageCount; }
        }

        public override Size PageSize { get; set; }

        /// <summary>
        /// Always reports the count as valid; the subclasses compute their count when constructed.
        /// </summary>
        public override bool IsPageCountValid
        {
            get { return true; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return null; }
        }

        /// <summary>
        /// Needs ExportablePathGenerator to be set; FixedPaginator supplies an XPS default.
        /// </summary>
        public virtual IList<string> GetDocumentPathsForExport()
        {
            return this.ExportablePathGenerator.GenerateDocumentPaths(this);
        }

        /// <summary>
        /// Hands cleanup to the document, so the document must be set first.
        /// </summary>
        public virtual void Dispose()
        {
            this.document.CleanUp();
        }
    }
}
