/*
 * Loadable system contract: a loaded check, a load start, and the systems it depends on.
 */
namespace Fenlera
{
    public interface ILoadableSystem
    {
        bool IsLoaded();
        void StartLoad();
        ILoadableSystem[] GetDependencies();
    }
}
