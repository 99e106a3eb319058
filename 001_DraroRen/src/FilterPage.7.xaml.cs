using System;
using DraroRen.ConnectionManager;
using DraroRen.Effects;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Forms;

namespace DraroRen
{
    public partial class FilterPage : ContentPage, IConnectionCallbacks
    {
        /// <summary>
        /// Row template of the accessories list.
        /// </summary>
        private sealed partial class AccessoryCellTemplate
        {
            internal object LoadDataTemplate()
            {
                return root.CreateCheckCell(root.AccessoriesChecked);
            }
        }

        /// <summary>
        /// Row template of the status list.
        /// </summary>
        private sealed class StatusCellTemplate
        {
            internal object[] parentValues;
            internal FilterPage root;

            public StatusCellTemplate()
            {
            }

            internal object LoadDataTemplate()
            {
                return root.CreateCheckCell(root.StatusChecked);
            }
        }

        /// <summary>
        /// Builds a list row with a checkbox bound to the item's name and check state.
        /// </summary>
        private ViewCell CreateCheckCell(EventHandler checkChanged)
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 0, 0),
                BackgroundColor = Color.White
            };

            var checkBox = new CheckBox
            {
                BoxSizeRequest = 20,
                BoxBackgroundColor = Color.White,
                Color = Color.Black,
                Type = CheckBox.CheckType.Material,
                IconColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            checkBox.SetValue(RoundCornersEffect.CornerRadiusProperty, 3);
            checkBox.SetBinding(CheckBox.TextProperty, "Name");
            checkBox.FontFamily = (string)FindStaticResource("SemiBoldFont");
            checkBox.CheckChanged += checkChanged;
            checkBox.SetBinding(CheckBox.IsCheckedProperty, "RowCheck", BindingMode.TwoWay);
            checkBox.TextColor = Color.FromHex("#101010");
            checkBox.TextFontSize = 16;
            checkBox.SetBinding(BindingContextProperty, ".");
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

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
