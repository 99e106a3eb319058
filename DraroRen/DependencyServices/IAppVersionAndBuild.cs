/*
 * Platform service contract that returns the app's version and build numbers as strings.
 */
namespace DraroRen.DependencyServices
{
    public interface IAppVersionAndBuild
    {
        string GetVersionNumber();
        string GetBuildNumber();
    }
}
