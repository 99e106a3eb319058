/*
 * A Picker subclass that adds one bindable string property, Image.
 */
using Xamarin.Forms;

namespace DraroRen.CustomRenderer
{
    public class RoundedBorderPicker : Picker
    {
        /// <summary>
        /// Registering Image as a bindable property lets it take bindings and styles; its default
        /// is an empty string, and bindings flow one way, from source to picker.
        /// </summary>
        public static readonly BindableProperty ImageProperty = BindableProperty.Create("Image", typeof(string), typeof(RoundedBorderPicker), string.Empty, BindingMode.OneWay, null, null, null, null, null);
        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }
}
