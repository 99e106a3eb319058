/*
 * Exposes the trim and exterior color row templates as properties that build a new DataTemplate on
 * every read, each wrapping CreateCheckCell with its list's handler. It also adds a resource
 * lookup that checks the page's own dictionary before the application's and returns null when
 * neither has the key.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using DraroRen.ConnectionManager;
using DraroRen.Effects;
using InputCheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace DraroRen
{
    public partial class FilterPage : ContentPage, IConnectionCallbacks
    {
        /*Trim list row template*/
        public DataTemplate TrimTemplate => new DataTemplate(() => CreateCheckCell(TrimChecked));

        /*Exterior color list row template*/
        public DataTemplate ExtColorTemplate => new DataTemplate(() => CreateCheckCell(ExtColorChecked));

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
