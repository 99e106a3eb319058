using Xamarin.Forms;

namespace DraroRen
{
    /// <summary>
    /// A row of the result list, as ResultItemCell.xaml describes it.
    /// </summary>
    public partial class ResultItemCell : ViewCell
    {
        public ResultItemCell()
        {
            InitializeComponent();
        }
    }
}
