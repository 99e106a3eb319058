using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DraroRen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultListPage : ContentPage, ConnectionManager.IConnectionCallbacks
    {
        public ResultListPage()
        {
            InitializeComponent();
        }
    }
}
