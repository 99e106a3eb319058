/*
 * Application root that loads its XAML resources and shows MainPage inside a navigation page with
 * a black bar and white title text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DraroRen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new MainPage())
            {
                BarBackgroundColor = Color.Black,
                BarTextColor = Color.White
            };
        }
    }
}
