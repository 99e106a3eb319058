/*
 * A StackLayout subclass that only holds two public EventHandler fields and a public vin string.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DraroRen.CustomRenderer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class WindowStickerView : StackLayout
    {
        public EventHandler OnShareBitmap;

        public EventHandler OnPrintBitmap;

        public string vin;
    }
}
