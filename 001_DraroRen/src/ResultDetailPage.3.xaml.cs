using Xamarin.Forms;
using RestSharp;
using HtmlAgilityPack;
using Plugin.InputKit.Shared.Controls;

namespace DraroRen
{
    public partial class ResultDetailPage : ContentPage, ConnectionManager.IConnectionCallbacks
    {
        private static readonly Color ItemTextColor = Color.FromRgb(16, 16, 16);

        private DataTemplate CreateNameCodeTemplate()
        {
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontFamily = FindStaticResource("SemiBoldFont") as string,
                    FontSize = 14,
                    TextColor = ItemTextColor
                };
                nameLabel.SetBinding(Label.TextProperty, "name");

                var codeLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontFamily = FindStaticResource("SemiBoldFont") as string,
                    FontSize = 14,
                    TextColor = ItemTextColor
                };
                codeLabel.SetBinding(Label.TextProperty, "code");

                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                row.Children.Add(nameLabel);
                row.Children.Add(codeLabel);

                return new ViewCell { View = row };
            });
        }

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
            return null;
        }
    }
}
