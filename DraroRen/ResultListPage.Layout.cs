/*
 * Builds the results page in code: Sort and Favorite toolbar items, a list with a vehicle count
 * label and a refine footer button, a hidden no-results panel, sort and save popups, and a loading
 * overlay. All layers fill one AbsoluteLayout, so later-added overlays draw over the list. The
 * loading layer binds to IsBusy of the binding context, which the two-argument constructor sets to
 * the page itself.
 */
using DraroRen.ConnectionManager;
using DraroRen.CustomRenderer;
using Plugin.InputKit.Shared.Controls;
using SQLite;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace DraroRen
{
	public partial class ResultListPage : ContentPage, IConnectionCallbacks
	{
		private ToolbarItem sortMenu;
		private ToolbarItem favMenu;
		private StackLayout resultSL;
		private Label vehicleCount;
		private ListView listView;
		private Button footerRefineFilterButton;
		private StackLayout NoResultSL;
		private Button refineFilterButton;
		private Button refineButton;
		private AbsoluteLayout sortOverlay;
		private RadioButtonGroupView sortRadio;
		private AbsoluteLayout saveOverlay;
		private RoundedBorderEntry searchName;
		private AbsoluteLayout popupLoadingView;
		private ActivityIndicator activityIndicator;
		private Label lblLoadingText;

		public ResultListPage()
		{
			InitializeComponent();
            
        }

        private void InitializeComponent()
        {
            Color pageBackground = Color.FromHex("#F5F5F5");
            Color darkButton = Color.FromHex("#171717");
            Color darkText = Color.FromHex("#101010");
            Color overlayBackground = Color.FromHex("#C0808080");

            sortMenu = new ToolbarItem
            {
                Text = "Sort",
                IconImageSource = "Sort.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            sortMenu.Clicked += ShowSortPopup;
            ToolbarItems.Add(sortMenu);

            favMenu = new ToolbarItem
            {
                Text = "Favorite",
                IconImageSource = "Favourite.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            favMenu.Clicked += ShowSavePopup;
            ToolbarItems.Add(favMenu);

            var pageLayout = new AbsoluteLayout
            {
                BackgroundColor = pageBackground,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };

            // Result list
            resultSL = new StackLayout
            {
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 20),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            AbsoluteLayout.SetLayoutBounds(resultSL, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(resultSL, AbsoluteLayoutFlags.All);

            vehicleCount = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(11, 11, 0, 0),
                FontFamily = (string)Application.Current.Resources["SemiBoldFont"],
                FontSize = 14,
                TextColor = Color.FromHex("#999999")
            };
            resultSL.Children.Add(vehicleCount);

            listView = new ListView
            {
                BackgroundColor = pageBackground,
                HasUnevenRows = true,
                SeparatorColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            listView.ItemTapped += ListviewTapped;

            footerRefineFilterButton = new Button
            {
                Margin = new Thickness(20),
                Text = "REFINE FILTER",
                BackgroundColor = darkButton,
                HorizontalOptions = LayoutOptions.Center,
                FontFamily = (string)Application.Current.Resources["SemiBoldFont"],
                FontSize = 16,
                TextColor = Color.White,
                HeightRequest = 40,
                WidthRequest = 250
            };
            footerRefineFilterButton.Clicked += RefineFilterClicked;
            listView.Footer = footerRefineFilterButton;

            var itemTemplate = new ResultItemTemplate { root = this };
            listView.ItemTemplate = new DataTemplate(itemTemplate.LoadDataTemplate);
            resultSL.Children.Add(listView);
            pageLayout.Children.Add(resultSL);

            // No results notice
            NoResultSL = new StackLayout
            {
                BackgroundColor = pageBackground,
                Margin = new Thickness(40),
                IsVisible = false
            };
            AbsoluteLayout.SetLayoutBounds(NoResultSL, new Rectangle(0.5, 0.4, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(NoResultSL, AbsoluteLayoutFlags.PositionProportional);

            NoResultSL.Children.Add(new Label
            {
                Text = "No Results Found",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 20, 0, 0),
                FontFamily = (string)Application.Current.Resources["BoldFont"],
                FontSize = 16,
                TextColor = darkText
            });
            NoResultSL.Children.Add(new Label
            {
                Text = "Try selecting different dealer(s), car model(s) or option(s).",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 20, 0, 0),
                FontSize = 16,
                TextColor = darkText
            });

            refineFilterButton = new Button
            {
                Margin = new Thickness(0, 40, 0, 0),
                Text = "REFINE FILTER",
                BackgroundColor = darkButton,
                HorizontalOptions = LayoutOptions.Center,
                FontFamily = (string)Application.Current.Resources["SemiBoldFont"],
                FontSize = 16,
                TextColor = Color.White,
                HeightRequest = 40,
                WidthRequest = 250
            };
            refineFilterButton.Clicked += RefineFilterClicked;
            NoResultSL.Children.Add(refineFilterButton);

            refineButton = new Button
            {
                Text = "REFINE DEALER SEARCH",
                BackgroundColor = darkButton,
                WidthRequest = 250,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 20, 0, 25),
                FontFamily = (string)Application.Current.Resources["SemiBoldFont"],
                FontSize = 16,
                TextColor = Color.White
            };
            refineButton.Clicked += refineDealerClicked;
            NoResultSL.Children.Add(refineButton);
            pageLayout.Children.Add(NoResultSL);

            // Sort popup
            sortOverlay = new AbsoluteLayout
            {
                IsVisible = false,
                BackgroundColor = overlayBackground,
                Padding = new Thickness(10, 0)
            };
            AbsoluteLayout.SetLayoutBounds(sortOverlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(sortOverlay, AbsoluteLayoutFlags.All);

            var sortFrame = new Frame
            {
                CornerRadius = 10,
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                HasShadow = false
            };
            AbsoluteLayout.SetLayoutBounds(sortFrame, new Rectangle(0.5, 0.4, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(sortFrame, AbsoluteLayoutFlags.PositionProportional);

            var sortContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            sortContent.Children.Add(new Label
            {
                FontFamily = (string)Application.Current.Resources["BoldFont"],
                FontSize = 16,
                TextColor = darkText,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Sort",
                Margin = new Thickness(0, 0, 0, 20)
            });

            sortRadio = new RadioButtonGroupView
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            string[] sortOptions = { "MSRP: Low to High", "MSRP: High to Low", "Days in Stock: Oldest", "Days in Stock: Newest" };
            foreach (string sortOption in sortOptions)
            {
                sortRadio.Children.Add(new Plugin.InputKit.Shared.Controls.RadioButton
                {
                    Text = sortOption,
                    TextColor = darkText,
                    TextFontSize = 16,
                    CircleColor = Color.FromHex("#D5D5D5"),
                    Color = Color.Black,
                    Margin = new Thickness(0, 5, 0, 0)
                });
            }
            sortContent.Children.Add(sortRadio);

            var sortButton = new Button
            {
                Text = "SORT",
                Margin = new Thickness(0, 10),
                FontFamily = (string)Application.Current.Resources["SemiBoldFont"],
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = darkButton,
                WidthRequest = 250,
                HeightRequest = 40
            };
            sortButton.Clicked += SortResults;
            sortContent.Children.Add(sortButton);

            var sortCancelButton = new Button
            {
                Text = "CANCEL",
                FontFamily = (string)Application.Current.Resources["SemiBoldFont"],
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = darkText,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderWidth = 2,
                BorderColor = darkButton,
                WidthRequest = 250,
                HeightRequest = 40
            };
            sortCancelButton.Clicked += OnCancelButtonClicked;
            sortContent.Children.Add(sortCancelButton);

            sortFrame.Content = sortContent;
            sortOverlay.Children.Add(sortFrame);
            pageLayout.Children.Add(sortOverlay);

            // Save search popup
            saveOverlay = new AbsoluteLayout
            {
                IsVisible = false,
                BackgroundColor = overlayBackground,
                Padding = new Thickness(10, 0)
            };
            AbsoluteLayout.SetLayoutBounds(saveOverlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(saveOverlay, AbsoluteLayoutFlags.All);

            var saveFrame = new Frame
            {
                CornerRadius = 10,
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                HasShadow = false
            };
            AbsoluteLayout.SetLayoutBounds(saveFrame, new Rectangle(0.5, 0.4, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(saveFrame, AbsoluteLayoutFlags.PositionProportional);

            var saveContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            saveContent.Children.Add(new Label
            {
                FontFamily = (string)Application.Current.Resources["BoldFont"],
                FontSize = 16,
                TextColor = darkText,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Save Search"
            });

            var nameField = new StackLayout
            {
                Margin = new Thickness(0, 20),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            nameField.Children.Add(new Label
            {
                Text = "NAME",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(5, 0, 0, 0),
                FontFamily = (string)Application.Current.Resources["SemiBoldFont"],
                FontSize = 12,
                TextColor = darkText
            });

            searchName = new RoundedBorderEntry
            {
                TextColor = darkText,
                BackgroundColor = Color.White,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Fill
            };
            nameField.Children.Add(searchName);
            saveContent.Children.Add(nameField);

            var saveButton = new Button
            {
                Text = "SAVE",
                Margin = new Thickness(0, 10),
                FontFamily = (string)Application.Current.Resources["SemiBoldFont"],
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = darkButton,
                WidthRequest = 250,
                HeightRequest = 40
            };
            saveButton.Clicked += SaveSearch;
            saveContent.Children.Add(saveButton);

            var saveCancelButton = new Button
            {
                Text = "CANCEL",
                FontFamily = (string)Application.Current.Resources["SemiBoldFont"],
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = darkText,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderWidth = 2,
                BorderColor = darkButton,
                WidthRequest = 250,
                HeightRequest = 40
            };
            saveCancelButton.Clicked += OnCancelButtonClicked;
            saveContent.Children.Add(saveCancelButton);

            saveFrame.Content = saveContent;
            saveOverlay.Children.Add(saveFrame);
            pageLayout.Children.Add(saveOverlay);

            // Loading popup
            popupLoadingView = new AbsoluteLayout
            {
                BackgroundColor = overlayBackground,
                Padding = new Thickness(10, 0)
            };
            popupLoadingView.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            AbsoluteLayout.SetLayoutBounds(popupLoadingView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupLoadingView, AbsoluteLayoutFlags.All);

            var loadingHolder = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(loadingHolder, new Rectangle(0.5, 0.4, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(loadingHolder, AbsoluteLayoutFlags.PositionProportional);

            var loadingBox = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HeightRequest = 150,
                WidthRequest = 200,
                BackgroundColor = Color.White
            };

            activityIndicator = new ActivityIndicator
            {
                Margin = new Thickness(0, 50, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.Black,
                WidthRequest = 30,
                HeightRequest = 30
            };
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            loadingBox.Children.Add(activityIndicator);

            lblLoadingText = new Label
            {
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Loading..."
            };
            loadingBox.Children.Add(lblLoadingText);

            loadingHolder.Children.Add(loadingBox);
            popupLoadingView.Children.Add(loadingHolder);
            pageLayout.Children.Add(popupLoadingView);

            Content = pageLayout;
        }

        /// <summary>
        /// Row template of the result list: the row that ResultItemCell.xaml describes.
        /// </summary>
        private sealed class ResultItemTemplate
        {
            internal ResultListPage root;

            internal object LoadDataTemplate()
            {
                // Each list row is a new ResultItemCell.
                return new ResultItemCell();
            }
        }
    }
}
