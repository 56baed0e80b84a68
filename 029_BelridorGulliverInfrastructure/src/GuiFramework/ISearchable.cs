/*
 * Search contract: BeginSearch starts a search with the given text and FindNext continues it; both
 * return a bool.
 */
namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    public interface ISearchable
    {
        bool BeginSearch(string searchText);
        bool FindNext();
        void CloseSearchDialog();
    }
}
