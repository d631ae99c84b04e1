/*
 * Contract for opening a URL given as a string.
 */
namespace SymeFen.Core
{
    public interface IUrlOpenerService
    {
        void OpenUrl(string url);
    }
}
