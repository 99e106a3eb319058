/*
 * Platform service contract that supplies a temporary directory path and the default system font
 * name.
 */
namespace DraroRen.DependencyServices
{
    public interface ISystemHelper
    {
        string GetTemporaryDirectory();
        string GetDefaultSystemFont();
    }
}
