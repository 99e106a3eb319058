/*
 * Builds the row template shared by the safety, interior and exterior feature lists. Each row
 * shows a bullet label followed by a label bound to the list item itself. Each of the three static
 * properties makes its own call, so there are three separate template instances with the same
 * layout.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace DraroRen
{
    public partial class ResultDetailPage : ContentPage, ConnectionManager.IConnectionCallbacks
    {
        bool connection;
        #region list item templates
        /// <summary>
        /// These are static, so they are built once and shared by every page instance;
        /// ItemTextColor is read each time a row is created.
        /// </summary>
        private static DataTemplate SafetyItemTemplate { get; } = CreateBulletItemTemplate();
        private static DataTemplate InteriorItemTemplate { get; } = CreateBulletItemTemplate();
        private static DataTemplate ExteriorItemTemplate { get; } = CreateBulletItemTemplate();

        private static DataTemplate CreateBulletItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Label bulletLabel = new Label() { FontSize = 14, TextColor = ItemTextColor, Text = "• " };
                Label itemLabel = new Label() { FontSize = 14, TextColor = ItemTextColor };
                // The "." path binds to the whole item, so a List<string> source shows each string
                // as it is.
                itemLabel.SetBinding(Label.TextProperty, ".");

                StackLayout itemLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                // The bullet is added first, so it sits to the left of the item text in the
                // horizontal layout.
                itemLayout.Children.Add(bulletLabel);
                itemLayout.Children.Add(itemLabel);

                return new ViewCell() { View = itemLayout };
            });
        }
        #endregion
    }
}
