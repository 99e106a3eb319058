using System;
using HtmlAgilityPack;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using DraroRen.Models;
using RestSharp.Deserializers;
using RestSharp;
using DraroRen.ConnectionManager;
using DraroRen.Effects;
using InputCheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace DraroRen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : ContentPage, IConnectionCallbacks
    {
        public FilterPage()
        {
            InitializeComponent();
        }

        /*Trim list row template*/
        public DataTemplate TrimTemplate => new DataTemplate(() => CreateCheckCell(TrimChecked));

        /*Exterior color list row template*/
        public DataTemplate ExtColorTemplate => new DataTemplate(() => CreateCheckCell(ExtColorChecked));

        private ViewCell CreateCheckCell(EventHandler checkChanged)
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 0, 0),
                BackgroundColor = Color.White
            };

            var checkBox = new InputCheckBox();
            checkBox.BoxSizeRequest = 20;
            checkBox.SetValue(RoundCornersEffect.CornerRadiusProperty, 3);
            checkBox.SetValue(InputCheckBox.BoxBackgroundColorProperty, Color.White);
            checkBox.SetValue(InputCheckBox.ColorProperty, Color.Black);
            checkBox.SetBinding(InputCheckBox.TextProperty, "Name");
            checkBox.Type = InputCheckBox.CheckType.Material;
            checkBox.SetValue(InputCheckBox.IconColorProperty, Color.White);
            checkBox.HorizontalOptions = LayoutOptions.Start;
            checkBox.VerticalOptions = LayoutOptions.Center;
            checkBox.FontFamily = FindResource("SemiBoldFont") as string;
            checkBox.CheckChanged += checkChanged;
            checkBox.SetBinding(InputCheckBox.IsCheckedProperty, "RowCheck", BindingMode.TwoWay);
            checkBox.SetValue(InputCheckBox.TextColorProperty, Color.FromHex("#101010"));
            checkBox.SetValue(InputCheckBox.TextFontSizeProperty, 16d);
            checkBox.SetBinding(BindableObject.BindingContextProperty, ".");
            row.Children.Add(checkBox);

            var spacer = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 0),
                Text = "  ",
                FontSize = 30,
                TextColor = Color.FromHex("#D5D5D5")
            };
            row.Children.Add(spacer);

            return new ViewCell { View = row };
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
