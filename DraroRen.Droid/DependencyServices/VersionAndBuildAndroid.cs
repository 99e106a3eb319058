/*
 * Gives shared code the running app's version name and version code as strings, through the
 * Xamarin.Forms dependency service, read from the Android package manager.
 */
using DraroRen.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(DraroRen.Droid.DependencyServices.VersionAndBuildAndroid))]
namespace DraroRen.Droid.DependencyServices
{
    public class VersionAndBuildAndroid : IAppVersionAndBuild
    {
        private Android.Content.PM.PackageInfo _appInfo;

        public VersionAndBuildAndroid()
        {
            Android.Content.Context context = Android.App.Application.Context;
            // Package info is read once, so both getters return values fixed at construction.
            _appInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
        }

        public string GetVersionNumber()
        {
            return _appInfo.VersionName;
        }

        public string GetBuildNumber()
        {
            // The integer version code serves as the build number and is returned as its decimal
            // text, so 12 becomes "12".
            return _appInfo.VersionCode.ToString();
        }
    }
}
