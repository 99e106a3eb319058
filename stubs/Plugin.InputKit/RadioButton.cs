// Stand-in for Plugin.InputKit's RadioButton and RadioButtonGroupView (the package is not served here), built on
// Xamarin.Forms. A tap checks the button and unchecks the others of its group; the group's SelectedIndex is the index of the
// checked button among its radio buttons, -1 when none is checked.
using System.Linq;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : StackLayout
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false,
            propertyChanged: (b, o, n) => ((RadioButton)b).UpdateCircle());
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(RadioButton), Color.Black,
            propertyChanged: (b, o, n) => ((RadioButton)b).UpdateCircle());
        public static readonly BindableProperty CircleColorProperty = BindableProperty.Create(nameof(CircleColor), typeof(Color), typeof(RadioButton), Color.Gray,
            propertyChanged: (b, o, n) => ((RadioButton)b).UpdateCircle());

        readonly Frame circle = new Frame { Padding = 0, HasShadow = false, CornerRadius = 9, WidthRequest = 18, HeightRequest = 18, VerticalOptions = LayoutOptions.Center };
        readonly Label label = new Label { VerticalOptions = LayoutOptions.Center };

        public RadioButton()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(circle);
            Children.Add(label);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (Parent is RadioButtonGroupView group)
                    group.SelectedIndex = group.Children.OfType<RadioButton>().ToList().IndexOf(this);
                else
                    IsChecked = true;
            };
            GestureRecognizers.Add(tap);
            UpdateCircle();
        }

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public Color CircleColor { get => (Color)GetValue(CircleColorProperty); set => SetValue(CircleColorProperty, value); }
        public string Text { get => label.Text; set => label.Text = value; }
        public Color TextColor { get => label.TextColor; set => label.TextColor = value; }
        public double TextFontSize { get => label.FontSize; set => label.FontSize = value; }

        void UpdateCircle()
        {
            circle.BorderColor = CircleColor;
            circle.BackgroundColor = IsChecked ? Color : Color.Transparent;
        }
    }

    public class RadioButtonGroupView : StackLayout
    {
        /// <summary>
        /// SelectedIndex is a plain property computed from the buttons here, so it cannot be bound
        /// and raises no change event, unlike InputKit, where it is a bindable property.
        /// </summary>
        public int SelectedIndex
        {
            get => Children.OfType<RadioButton>().ToList().FindIndex(r => r.IsChecked);
            set
            {
                var buttons = Children.OfType<RadioButton>().ToList();
                for (int i = 0; i < buttons.Count; i++)
                    buttons[i].IsChecked = i == value;
            }
        }
    }
}
