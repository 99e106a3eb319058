using System;
using DraroRen.ConnectionManager;
using DraroRen.DataObject;
using DraroRen.Effects;
using DraroRen.ParsePages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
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

        private DataTemplate CreateIntColorTemplate()
        {
            return new DataTemplate(() => CreateCheckCell(IntColorChecked));
        }

        private DataTemplate CreatePackageTemplate()
        {
            return new DataTemplate(() => CreateCheckCell(PackageChecked));
        }

        private ViewCell CreateCheckCell(EventHandler checkChanged)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10d, 0d, 0d, 0d),
                BackgroundColor = Color.White
            };

            var checkBox = new InputCheckBox
            {
                BoxSizeRequest = 20d,
                Type = InputCheckBox.CheckType.Material,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            checkBox.SetValue(RoundCornersEffect.CornerRadiusProperty, 3);
            checkBox.SetValue(InputCheckBox.BoxBackgroundColorProperty, Color.White);
            checkBox.SetValue(InputCheckBox.ColorProperty, Color.Black);
            checkBox.SetBinding(InputCheckBox.TextProperty, new Binding("Name"));
            checkBox.SetValue(InputCheckBox.IconColorProperty, Color.White);
            checkBox.FontFamily = (string)FindStaticResource("SemiBoldFont");
            checkBox.CheckChanged += checkChanged;
            checkBox.SetBinding(InputCheckBox.IsCheckedProperty, new Binding("RowCheck", BindingMode.TwoWay));
            checkBox.SetValue(InputCheckBox.TextColorProperty, Color.FromHex("#101010"));
            checkBox.SetValue(InputCheckBox.TextFontSizeProperty, 16d);
            checkBox.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
            layout.Children.Add(checkBox);

            var spacer = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10d, 0d),
                Text = "  ",
                FontSize = 30d,
                TextColor = Color.FromHex("#D5D5D5")
            };
            layout.Children.Add(spacer);

            return new ViewCell { View = layout };
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
