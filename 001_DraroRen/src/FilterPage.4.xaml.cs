using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.InputKit.Shared.Controls;
using System.Collections.ObjectModel;
using DraroRen.ConnectionManager;
using DraroRen.Models;
using Newtonsoft.Json.Linq;
using System.Collections;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace DraroRen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : ContentPage, IConnectionCallbacks
    {
        ObservableCollection<string> years, colors, dealerCode;
        ObservableCollection<List<Object>> dataSource;
        String returnString, selectedDealerCode;
        public static BTN[] buttons;
        public String[] colorsDataSet;
        ArrayList colorCsv;
        public static int tabIndex;
        public int counter;
        public Color[] containerBackgroundColor = {
                Color.Black,Color.FromHex("#3E1625"),Color.FromHex("#171D1F"),Color.FromHex("#3C0B1E"),Color.FromHex("#16221F"),
                Color.FromHex("#384B55"),Color.FromHex("#83766C"),Color.FromHex("#26231E"),Color.FromHex("#231D1F"),Color.FromHex("#1F2729"),
                Color.FromHex("#3A0A25"),Color.FromHex("#0A0A0A"),Color.FromHex("#200329"),Color.FromHex("#3E282D"),Color.FromHex("#3D1C12"),
                Color.FromHex("#39231D"),Color.FromHex("#40011D"),Color.FromHex("#26332C"),Color.FromHex("#321024"),Color.FromHex("#2F2E2F"),
                Color.FromHex("#44130E"),Color.FromHex("#331017"),Color.FromHex("#5B0C1D"),Color.FromHex("#4F3841"),Color.FromHex("#510913"),
        };


        public FilterPage()
        {
            InitializeComponent();
            counter = -1;
            colorCsv = new ArrayList();
            years = new ObservableCollection<string>(BasicData.instance.carYearArray);
            colors = new ObservableCollection<string>(BasicData.instance.carColorArray);
            dealerCode = new ObservableCollection<string>(BasicData.instance.carDealerArray);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ListView1.ItemsSource = BasicData.instance.FilterArr[0];
            ListView2.ItemsSource = BasicData.instance.FilterArr[1];
            ListView3.ItemsSource = BasicData.instance.FilterArr[2];
            ListView4.ItemsSource = BasicData.instance.FilterArr[3];
            ListView5.ItemsSource = BasicData.instance.FilterArr[4];
        }

        void carColorChecked(object sender, EventArgs e)
        {
            counter = colors.IndexOf(((CheckBox)sender).Text.ToString());
            ((CheckBox)sender).BackgroundColor = containerBackgroundColor[Convert.ToInt32(counter)];
            if (((CheckBox)sender).IsChecked)
            {
                BasicData.instance.NotifyFilterCount(4, 1);
                BasicData.instance.AddFilterSubItem(BasicData.instance.carCarlineArray[counter]);
            }
            else
            {
                BasicData.instance.NotifyFilterCount(4, 0);
                BasicData.instance.RemoveFilterSubItem(BasicData.instance.carCarlineArray[counter]);
            }
        }

        void carDealerChecked(object sender, EventArgs e)
        {
            counter = dealerCode.IndexOf(((CheckBox)sender).Text.ToString());
            if (((CheckBox)sender).IsChecked)
            {
                BasicData.instance.NotifyFilterCount(3, 1);
                BasicData.instance.AddFilterSubItem(BasicData.instance.carDealerArray[counter]);
            }
            else
            {
                BasicData.instance.NotifyFilterCount(3, 0);
                BasicData.instance.RemoveFilterSubItem(BasicData.instance.carDealerArray[counter]);
            }
        }

        void carlineChecked(object sender, EventArgs e)
        {
            if (((CheckBox)sender).IsChecked)
            {
                BasicData.instance.NotifyFilterCount(2, 1);
                BasicData.instance.AddFilterSubItem(((CheckBox)sender).Text);
            }
            else
            {
                BasicData.instance.NotifyFilterCount(2, 0);
                BasicData.instance.RemoveFilterSubItem(((CheckBox)sender).Text);
            }

            UpdateCheckList(0, ModelYearStk);
        }

        private void UpdateCarlinesToCheckList()
        {
            
        }

        private void UpdateCarlineChecks()
        {
            
        }

        private void UpdateTrimsCheckList()
        {
            TrimStk.Children.Clear();
            string trimflag;
            string BCode;
            String carline;
            StackLayout rowSL, carlineSL, colorSL;
            Label lbl;

            Frame fr;



            for (int i = 0; i < TrimArr.Count; i++)
            {
                fr = new Frame();
                fr.Padding = new Thickness(0, 0, 0, 0);
                fr.BackgroundColor = Color.FromRgb(235, 235, 235);
                fr.CornerRadius = 4;
                fr.HasShadow = false;
                TrimArr[i].ActivatedBG = Color.FromRgb(229, 223, 223);
                TrimArr[i].InActivatedBG = Color.FromRgb(235, 235, 235);
                fr.BindingContext = TrimArr[i];
                fr.SetBinding(BackgroundColorProperty, "FrameBackGroundColor");

                rowSL = new StackLayout();
                rowSL.Orientation = StackOrientation.Horizontal;
                rowSL.Padding = new Thickness(10, 5, 10, 5);
                rowSL.BackgroundColor = Color.FromRgb(235, 235, 235);
                rowSL.SetBinding(BackgroundColorProperty, "FrameBackGroundColor");
                rowSL.BindingContext = TrimArr[i];

                carlineSL = new StackLayout();
                carlineSL.Orientation = StackOrientation.Horizontal;
                carlineSL.WidthRequest = Device.RuntimePlatform == "Android" ? ((App.Screen / 7) + 30) :  ((App.Screen / 7) - 10);
                CheckBox Carline = new CheckBox();
                carline = TrimArr[i].Name ;
                Carline.Text = carline;
                Carline.BoxSizeRequest = 19;
                Carline.SetValue(DraroRen.Effects.RoundCornersEffect.CornerRadiusProperty, 3);
                Carline.BoxBackgroundColor = Color.White;
                Carline.BindingContext = TrimArr[i];
                Carline.TextColor = Color.FromRgb(137, 137, 137);
                Carline.Color = Color.FromRgb(16, 16, 16);
                Carline.FontSize = 15;
                Carline.HorizontalOptions = LayoutOptions.Start;
                Carline.VerticalOptions = LayoutOptions.Center;
                Carline.FontFamily = (OnPlatform<string>)Application.Current.Resources["RegularFont"];
                Carline.CheckChanged += (sender, EventArgs) => carlineChecked(sender, EventArgs);
                Carline.IconColor = Color.White;

                carlineSL.Children.Add(Carline);

                colorSL = new StackLayout();
                colorSL.Orientation = StackOrientation.Horizontal;
                colorSL.WidthRequest = Device.RuntimePlatform == "Android" ? ((App.Screen / 7) + 30) : ((App.Screen / 7) - 10);
                CheckBox color = new CheckBox();
                
                color.Text = TrimArr[i].ColorName;
                color.BoxSizeRequest = 19;
                color.SetValue(DraroRen.Effects.RoundCornersEffect.CornerRadiusProperty, 3);
                color.BoxBackgroundColor = Color.White;
                color.BindingContext = TrimArr[i];
                color.TextColor = Color.FromRgb(137, 137, 137);
                color.Color = Color.FromRgb(16, 16, 16);
                color.FontSize = 15;
                color.HorizontalOptions = LayoutOptions.Start;
                color.VerticalOptions = LayoutOptions.Center;
                color.FontFamily = (OnPlatform<string>)Application.Current.Resources["RegularFont"];

                color.CheckChanged += (sender, EventArgs) => carColorChecked(sender, EventArgs);
                color.IconColor = Color.White;
                color.Margin = new Thickness(0, 0, 0, 0);
                if (color.IsChecked == false)
                {
                    colorSL.Padding = new Thickness(10, 0, 0, 0);
                }


                colorSL.Children.Add(color);
                rowSL.Children.Add(carlineSL);
                rowSL.Children.Add(colorSL);
                fr.Content = rowSL;
                TrimStk.Children.Add(fr);

            }

            ToggleCheckListIcons(TrimArr, TrimArrowIconImg);
        }

        void UpdateModelYearSelection(bool IsMultiSelected)
        {
            var ChildCount = ModelYearStk.Children.Count;
            for (int i = 0; i <= ChildCount - 1; i++)
            {
                var Chk = ((ModelYearStk.Children[i] as Frame).Content as StackLayout).Children[0] as CheckBox;
                if (IsMultiSelected)
                { Chk.IsChecked = true; }
                else if (i != 0)
                { Chk.IsChecked = false; }
            }
        }

        void UpdateCarlineSelection(bool IsMultiSelected)
        {
            var ChildCount = CarlineStk.Children.Count;
            for (int i = 0; i <= ChildCount - 1; i++)
            {
                var Chk = ((CarlineStk.Children[i] as Frame).Content as StackLayout).Children[0] as CheckBox;
                if (IsMultiSelected)
                {
                    Chk.IsChecked = true;
                }
                else if (i != 0)
                {
                    Chk.IsChecked = false;
                }
            }
            TrimStk.Children.Clear();
            UpdateCheckList(2, CarlineStk);
        }

        void UpdateDealerSelection(bool IsMultiSelected)
        {
            var ChildCount = DealerCodeStk.Children.Count;
            for (int i = 0; i <= ChildCount - 1; i++)
            {
                var Chk = ((DealerCodeStk.Children[i] as Frame).Content as StackLayout).Children[0] as CheckBox;
                if (IsMultiSelected)
                { Chk.IsChecked = true; }
                else if (i != 0)
                { Chk.IsChecked = false; }
            }
        }

        void UpdateColorSelection(bool IsMultiSelected)
        {
            var ChildCount = ColorStk.Children.Count;
            for (int i = 0; i <= ChildCount - 1; i++)
            {
                var Chk = ((ColorStk.Children[i] as Frame).Content as StackLayout).Children[0] as CheckBox;
                if (IsMultiSelected)
                { Chk.IsChecked = true; }
                else if (i != 0)
                { Chk.IsChecked = false; }
            }
        }

        void RegisterModelYearCheckList()
        {
            ModelYearStk.Children.Clear();
            string fileName;
            StackLayout rowSL;
            Label lbl;
            var DefaultYear = 2019;
            Frame fr;



            for (int i = 0; i < BasicData.instance.carYearArray.Length; i++)
            {
                fr = new Frame();
                fr.Padding = new Thickness(0, 0, 0, 0);
                fr.BackgroundColor = Color.FromRgb(235, 235, 235);
                fr.CornerRadius = 4;
                fr.HasShadow = false;
                if (BasicData.instance.carYearArray[i] == "All Years")
                {
                    fr.BackgroundColor = Color.Black;

                }
                else
                {
                    if (Convert.ToInt32(BasicData.instance.carYearArray[i]) < DefaultYear)
                    {
                        fr.BackgroundColor = Color.Black;
                        fr.Margin = new Thickness(0, 3, 0, 3);

                    }
                }
                rowSL = new StackLayout();
                rowSL.Orientation = StackOrientation.Horizontal;
                rowSL.Padding = new Thickness(10, 0, 0, 0);
                rowSL.BackgroundColor = Color.White;

                lbl = new Label { HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(10, 0), Text = "  " };
                lbl.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) + 25;
                lbl.TextColor = Color.FromRgb(213, 213, 213);

                CheckBox ModelYear = new CheckBox();
                ModelYear.Text = years[i];
                ModelYear.BoxSizeRequest = 19;
                ModelYear.SetValue(DraroRen.Effects.RoundCornersEffect.CornerRadiusProperty, 3);
                ModelYear.BoxBackgroundColor = Color.White;
                ModelYear.BindingContext = BasicData.instance.carYearArray[i];
                ModelYear.TextColor = Color.FromRgb(16, 16, 16);

                ModelYear.TextFontSize = 16;
                ModelYear.HorizontalOptions = LayoutOptions.Start;
                ModelYear.VerticalOptions = LayoutOptions.Center;
                ModelYear.FontFamily = (OnPlatform<string>)Application.Current.Resources["SemiBoldFont"];
                ModelYear.CheckChanged += (sender, EventArgs) => MdlYearChecked(sender, EventArgs);
                ModelYear.IconColor = Color.White;
                rowSL.Children.Add(ModelYear);
                rowSL.Children.Add(lbl);
                fr.Content = rowSL;
                ModelYearStk.Children.Add(fr);

            }
        }

        void MdlYearChecked(object sender, EventArgs e)
        {
            var sel = "";
            bool isSelected = false;
            for (int i = 0; i < BasicData.instance.carYearArray.Length; i++)
            {
                sel = BasicData.instance.carYearArray[i];
                if (sel == "All Years")
                {
                    if (((CheckBox)sender).IsChecked)
                    { UpdateModelYearSelection(true); isSelected = true; }
                    else
                    { UpdateModelYearSelection(false); }
                    break;
                }
                if (sel == ((CheckBox)sender).BindingContext.ToString())
                {
                    sel = BasicData.instance.carYearArray[i];
                    if (((CheckBox)sender).IsChecked)
                    { isSelected = true; }
                    break;
                }
            }
            if (isSelected)
            {
                BasicData.instance.NotifyFilterCount(0, 1);
                UpdateCheckList(0, ModelYearStk);
            }
            else
            {
                BasicData.instance.NotifyFilterCount(0, 0);
                CarlineStk.Children.Clear();
                UpdateCheckList(5, CarlineStk);
            }
        }

        void CarlineChecked(object sender, EventArgs e)
        {
            if (CarlineStk.Children.Count > 0)
            {

                var sel = "";
                bool isSelected = false;
                for (int i = 0; i < BasicData.instance.CarlineArr.Count; i++)
                {
                    sel = BasicData.instance.CarlineArr[i].Text;
                    if ((((Frame)sender).Content as StackLayout).Children[0] is CheckBox)
                    {
                        if (sel == (((((Frame)sender).Content as StackLayout)).Children[0] as CheckBox).BindingContext.ToString())
                        {
                            isSelected = BasicData.instance.CarlineArr[i].RowCheck;
                            break;
                        }
                    }
                    else
                    {
                        if (sel == (((((Frame)sender).Content as StackLayout)).Children[0] as Xamarin.Forms.ContentView).BindingContext.ToString())
                        {
                            isSelected = BasicData.instance.CarlineArr[i].RowCheck;
                            break;
                        }
                    }
                }
                if (isSelected)
                {
                    TrimStk.Children.Clear();
                    BasicData.instance.NotifyFilterCount(2, 1);
                    UpdateCheckList(2, CarlineStk);
                }
                else
                {
                    TrimStk.Children.Clear();
                    BasicData.instance.NotifyFilterCount(2, 0);
                    UpdateCheckList(5, CarlineStk);
                }
            }         
        }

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
                check.FontFamily = (OnPlatform<string>)Application.Current.Resources["SemiBoldFont"];
                check.CheckChanged += checkChanged;
                check.SetBinding(CheckBox.IsCheckedProperty, "RowCheck", BindingMode.TwoWay);
                check.TextColor = Color.FromRgb(16, 16, 16);
                check.TextFontSize = 16;
                check.SetBinding(BindingContextProperty, ".");
                rowSL.Children.Add(check);

                Label lbl = new Label { HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(10, 0), Text = "  " };
                lbl.FontSize = 30;
                lbl.TextColor = Color.FromRgb(213, 213, 213);
                rowSL.Children.Add(lbl);

                return new ViewCell { View = rowSL };
            });
        }
    }
}
