/*
 * Supplies the row templates for the interior-colour and package lists, and a resource lookup that
 * tries the page's resources before the application's and returns null when neither has the key.
 */
using System;
using DraroRen.ConnectionManager;
using DraroRen.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using InputCheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace DraroRen
{
    public partial class FilterPage : ContentPage, IConnectionCallbacks
    {
        private DataTemplate CreateIntColorTemplate()
        {
            // DataTemplate calls this factory for each cell it creates, so every row gets its own
            // CreateCheckCell instance wired to the given handler.
            return new DataTemplate(() => CreateCheckCell(IntColorChecked));
        }

        private DataTemplate CreatePackageTemplate()
        {
            return new DataTemplate(() => CreateCheckCell(PackageChecked));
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
