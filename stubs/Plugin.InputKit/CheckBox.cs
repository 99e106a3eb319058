// Stand-in for Plugin.InputKit's CheckBox (the package is not served here): a box and a text in a row, built on
// Xamarin.Forms. A tap toggles IsChecked and raises CheckChanged; setting IsChecked in code or through a binding does not.
using System;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class CheckBox : StackLayout
    {
        public enum CheckType { Material }

        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CheckBox)b).UpdateBox());
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckBox), null,
            propertyChanged: (b, o, n) => ((CheckBox)b).label.Text = (string)n);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CheckBox), Color.Black,
            propertyChanged: (b, o, n) => ((CheckBox)b).label.TextColor = (Color)n);
        public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(CheckBox), 14d,
            propertyChanged: (b, o, n) => ((CheckBox)b).label.FontSize = (double)n);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(CheckBox), Color.Black,
            propertyChanged: (b, o, n) => ((CheckBox)b).UpdateBox());
        public static readonly BindableProperty BoxBackgroundColorProperty = BindableProperty.Create(nameof(BoxBackgroundColor), typeof(Color), typeof(CheckBox), Color.White,
            propertyChanged: (b, o, n) => ((CheckBox)b).UpdateBox());
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(CheckBox), Color.White,
            propertyChanged: (b, o, n) => ((CheckBox)b).mark.TextColor = (Color)n);

        readonly Frame box = new Frame { Padding = 0, HasShadow = false, VerticalOptions = LayoutOptions.Center };
        readonly Label mark = new Label { Text = "✓", HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, IsVisible = false };
        readonly Label label = new Label { VerticalOptions = LayoutOptions.Center };

        public event EventHandler CheckChanged;

        public CheckBox()
        {
            Orientation = StackOrientation.Horizontal;
            box.Content = mark;
            Children.Add(box);
            Children.Add(label);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                IsChecked = !IsChecked;
                CheckChanged?.Invoke(this, EventArgs.Empty);
            };
            GestureRecognizers.Add(tap);
            UpdateBox();
        }

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double TextFontSize { get => (double)GetValue(TextFontSizeProperty); set => SetValue(TextFontSizeProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public Color BoxBackgroundColor { get => (Color)GetValue(BoxBackgroundColorProperty); set => SetValue(BoxBackgroundColorProperty, value); }
        public Color IconColor { get => (Color)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }
        /// <summary>
        /// Type is stored but never read, so every type draws the same check mark; in InputKit the
        /// type decides how the box and its mark are drawn.
        /// </summary>
        public CheckType Type { get; set; }
        public double BoxSizeRequest { get => box.WidthRequest; set { box.WidthRequest = value; box.HeightRequest = value; } }
        public string FontFamily { get => label.FontFamily; set => label.FontFamily = value; }
        public double FontSize { get => label.FontSize; set => label.FontSize = value; }

        void UpdateBox()
        {
            mark.IsVisible = IsChecked;
            box.BorderColor = Color;
            box.BackgroundColor = IsChecked ? Color : BoxBackgroundColor;
        }
    }
}
