/*
 * Picks the page breaker for a page size: Letter gets LetterSizePageBreaker, D gets
 * DSizePageBreaker, which alone receives the cancellation token, and any other size yields null.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Threading;

namespace Belridor.Gulliver.OneLineDrawLibrary.Factory
{
	class PageBreakerFactory
	{
		public static PageBreaker GetInstance(PageSizeType pageSizeType, CancellationToken token)
		{
			PageBreaker pageBreaker = null;
			if (pageSizeType == PageSizeType.Letter)
			{
				pageBreaker = new LetterSizePageBreaker();
			}
			else if (pageSizeType == PageSizeType.D)
			{
				pageBreaker = new DSizePageBreaker(token);
			}

			return pageBreaker;
		}
	}
}
