/*
 * Supplies the two-column row template for the package and option lists, plus the font lookup it
 * uses. Each row binds "name" to a left-aligned label and "code" to a right-aligned label, so item
 * objects need both properties. GetSemiBoldFont runs each time a row is created. It looks up the
 * SemiBoldFont resource on the page first, then on the application.
 */
using DraroRen.ConnectionManager;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DraroRen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultDetailPage : ContentPage,IConnectionCallbacks
    {
        /// <summary>
        /// This constructor only loads the XAML. Unlike the Result overload, it sets no templates
        /// and starts no request.
        /// </summary>
        public ResultDetailPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateNameCodeTemplate()
        {
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontFamily = GetSemiBoldFont(),
                    FontSize = 14,
                    TextColor = ItemTextColor
                };
                nameLabel.SetBinding(Label.TextProperty, "name");

                var codeLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontFamily = GetSemiBoldFont(),
                    FontSize = 14,
                    TextColor = ItemTextColor
                };
                codeLabel.SetBinding(Label.TextProperty, "code");

                // Both labels expand, so the name is pushed to the left edge and the code to the
                // right edge of the row.
                return new ViewCell
                {
                    View = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { nameLabel, codeLabel }
                    }
                };
            });
        }

        private string GetSemiBoldFont()
        {
            object value;
            // Page resources win; the application resources are searched only when the page has
            // none or lacks the key.
            if (Resources == null || !Resources.TryGetValue("SemiBoldFont", out value))
            {
                if (Application.Current == null || Application.Current.Resources == null
                    || !Application.Current.Resources.TryGetValue("SemiBoldFont", out value))
                {
                    return null;
                }
            }

            // An OnPlatform<string> resource converts implicitly to the value for the current
            // platform. A plain string is returned as it is, and any other type yields null, which
            // leaves the default font.
            var onPlatform = value as OnPlatform<string>;
            if (onPlatform != null)
            {
                return onPlatform;
            }

            return value as string;
        }
    }
}
