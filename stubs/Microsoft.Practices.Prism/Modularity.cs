// Stand-in for Prism 4's Microsoft.Practices.Prism.Modularity (the library is not served by any
// registry): the module contract the shell initializes.
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}
