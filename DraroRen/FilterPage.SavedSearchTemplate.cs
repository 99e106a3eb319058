/*
 * Keeps two static values shared by all FilterPage instances and builds the saved-search row. The
 * row has an underlined name that runs OpenSavedSearch when tapped and an icon label at its end
 * that runs RemoveSavedSearch. Both labels take the row's Filter as their binding context, so each
 * tap handler can tell which saved search was hit.
 */
namespace DraroRen
{
    using DraroRen.ConnectionManager;
    using DraroRen.Model;
    using Newtonsoft.Json;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class FilterPage : ContentPage, IConnectionCallbacks
    {
        /// <summary>
        /// pageAppear reads this flag; when it is true, saved searches are reloaded once and the
        /// flag is cleared.
        /// </summary>
        public static bool isNewFilterSaved = false;
        /// <summary>
        /// The saved-search reply handler rebuilds this as the names joined with no separator.
        /// </summary>
        public static string filterNames = "";

        private DataTemplate CreateSavedSearchTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10, 0, 0, 0),
                    BackgroundColor = Color.White
                };

                var nameLabel = new Label
                {
                    TextDecorations = TextDecorations.Underline,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.FromRgb(16, 16, 16),
                    FontSize = 16
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                // A dynamic resource is looked up by key and follows later changes to that
                // resource, unlike the indexer read in the check-row template.
                nameLabel.SetDynamicResource(Label.FontFamilyProperty, "SemiBoldFont");
                nameLabel.SetBinding(BindableObject.BindingContextProperty, ".");
                var openTap = new TapGestureRecognizer();
                openTap.Tapped += OpenSavedSearch;
                nameLabel.GestureRecognizers.Add(openTap);
                layout.Children.Add(nameLabel);

                // StyleId names this label, and its glyph is drawn with the IconFont resource set
                // below.
                var removeLabel = new Label
                {
                    StyleId = "removeSavedSearch",
                    Text = "\uE0D0",
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(10, 0),
                    FontSize = 30,
                    TextColor = Color.FromRgb(213, 213, 213)
                };
                removeLabel.SetDynamicResource(Label.FontFamilyProperty, "IconFont");
                removeLabel.SetBinding(BindableObject.BindingContextProperty, ".");
                var removeTap = new TapGestureRecognizer();
                removeTap.Tapped += RemoveSavedSearch;
                removeLabel.GestureRecognizers.Add(removeTap);
                layout.Children.Add(removeLabel);

                return new ViewCell { View = layout };
            });
        }
    }
}
