using Xamarin.Forms;

namespace DraroRen.Effects
{
    /// <summary>
    /// Corner radius of a control's box, set as an attached value on the control.
    /// </summary>
    public static class RoundCornersEffect
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.CreateAttached("CornerRadius", typeof(int), typeof(RoundCornersEffect), 0);
    }
}
