/*
 * Holds shared page fields and the row template used by the model-year and carline lists.
 * CreateCheckRowTemplate builds each row as a white horizontal stack with a material-style
 * checkbox and a blank label. The checkbox's text comes from the Filter's Name, its tick is bound
 * two-way to RowCheck, and the caller's handler is attached to CheckChanged.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.InputKit.Shared.Controls;
using System.Collections.ObjectModel;
using DraroRen.ConnectionManager;
using Newtonsoft.Json.Linq;
using System.Collections;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace DraroRen
{
    public partial class FilterPage : ContentPage, IConnectionCallbacks
    {
        ObservableCollection<string> years, colors, dealerCode;
        ObservableCollection<List<Object>> dataSource;
        String returnString, selectedDealerCode;
        public String[] colorsDataSet;
        ArrayList colorCsv;
        /// <summary>
        /// tabIndex is static, so one value is shared by every FilterPage instance.
        /// </summary>
        public static int tabIndex;
        public int counter;
        public Color[] containerBackgroundColor = {
                Color.Black,Color.FromHex("#3E1625"),Color.FromHex("#171D1F"),Color.FromHex("#3C0B1E"),Color.FromHex("#16221F"),
                Color.FromHex("#384B55"),Color.FromHex("#83766C"),Color.FromHex("#26231E"),Color.FromHex("#231D1F"),Color.FromHex("#1F2729"),
                Color.FromHex("#3A0A25"),Color.FromHex("#0A0A0A"),Color.FromHex("#200329"),Color.FromHex("#3E282D"),Color.FromHex("#3D1C12"),
                Color.FromHex("#39231D"),Color.FromHex("#40011D"),Color.FromHex("#26332C"),Color.FromHex("#321024"),Color.FromHex("#2F2E2F"),
                Color.FromHex("#44130E"),Color.FromHex("#331017"),Color.FromHex("#5B0C1D"),Color.FromHex("#4F3841"),Color.FromHex("#510913"),
        };


        private void UpdateCarlinesToCheckList()
        {
            
        }

        private void UpdateCarlineChecks()
        {
            
        }

        /// <summary>
        /// Model years and carlines share one row layout; they differ only in the handler attached
        /// to CheckChanged.
        /// </summary>
        DataTemplate CreateModelYearTemplate()
        {
            return CreateCheckRowTemplate(MdlYearChecked);
        }

        DataTemplate CreateCarlineTemplate()
        {
            return CreateCheckRowTemplate(CarlineChecked);
        }

        DataTemplate CreateCheckRowTemplate(EventHandler checkChanged)
        {
            return new DataTemplate(() =>
            {
                StackLayout rowSL = new StackLayout();
                rowSL.Orientation = StackOrientation.Horizontal;
                rowSL.Padding = new Thickness(10, 0, 0, 0);
                rowSL.BackgroundColor = Color.White;

                CheckBox check = new CheckBox();
                check.BoxSizeRequest = 20;
                check.SetValue(DraroRen.Effects.RoundCornersEffect.CornerRadiusProperty, 3);
                check.BoxBackgroundColor = Color.White;
                check.Color = Color.Black;
                check.SetBinding(CheckBox.TextProperty, "Name");
                check.Type = CheckBox.CheckType.Material;
                check.IconColor = Color.White;
                check.HorizontalOptions = LayoutOptions.Start;
                check.VerticalOptions = LayoutOptions.Center;
                // The font is read by indexer from the application resources each time a row is
                // built, so the SemiBoldFont key must exist there, and later changes to that
                // resource are not picked up.
                check.FontFamily = (string)Application.Current.Resources["SemiBoldFont"];
                check.CheckChanged += checkChanged;
                // The two-way binding writes the user's tick back to RowCheck, the value that the
                // reset and select-all code reads and sets.
                check.SetBinding(CheckBox.IsCheckedProperty, "RowCheck", BindingMode.TwoWay);
                check.TextColor = Color.FromRgb(16, 16, 16);
                check.TextFontSize = 16;
                // Binding the checkbox's own context to the row item lets handlers cast
                // checkBox.BindingContext to Filter, as SelectAllChecked does.
                check.SetBinding(BindingContextProperty, ".");
                rowSL.Children.Add(check);

                // A blank label is pushed to the row's end by EndAndExpand, with the same
                // placement, size and colour as the remove icon in saved-search rows.
                Label lbl = new Label { HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(10, 0), Text = "  " };
                lbl.FontSize = 30;
                lbl.TextColor = Color.FromRgb(213, 213, 213);
                rowSL.Children.Add(lbl);

                return new ViewCell { View = rowSL };
            });
        }
    }
}
