/*
 * Supplies shared code with Android-specific values: the sans-serif font family name and the
 * runtime's temporary directory path.
 */
[assembly: Xamarin.Forms.Dependency(typeof(DraroRen.Droid.DependencyServices.SystemHelper))]
namespace DraroRen.Droid.DependencyServices
{
    using DraroRen.DependencyServices;

    public class SystemHelper : ISystemHelper
    {
        public string GetDefaultSystemFont()
        {
            return "sans-serif";
        }

        public string GetTemporaryDirectory()
        {
            return global::System.IO.Path.GetTempPath();
        }
    }
}
