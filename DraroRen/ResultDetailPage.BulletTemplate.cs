/*
 * Builds the row used for bullet lists: a fixed bullet label and a label bound to the whole item,
 * side by side in a new ViewCell for every row. It also adds a resource lookup that tries the page
 * dictionary before the application's.
 */
using Xamarin.Forms;
using Plugin.InputKit.Shared.Controls;

namespace DraroRen
{
    public partial class ResultDetailPage : ContentPage, ConnectionManager.IConnectionCallbacks
    {
        private static readonly Color ItemTextColor = Color.FromRgb(16, 16, 16);

        private DataTemplate CreateBulletTemplate()
        {
            return new DataTemplate(() =>
            {
                var bulletLabel = new Label
                {
                    FontSize = 14,
                    TextColor = ItemTextColor,
                    Text = "• "
                };

                var textLabel = new Label
                {
                    FontSize = 14,
                    TextColor = ItemTextColor
                };
                // An empty Binding binds to the item itself, so each item is shown through its
                // string form.
                textLabel.SetBinding(Label.TextProperty, new Binding());

                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                row.Children.Add(bulletLabel);
                row.Children.Add(textLabel);

                return new ViewCell { View = row };
            });
        }

        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            // Returns null when neither dictionary has the key, so callers that cast the result
            // must allow for that.
            return null;
        }
    }
}
