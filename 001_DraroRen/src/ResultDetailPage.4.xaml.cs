using DraroRen.FenvoLor;
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace DraroRen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultDetailPage : ContentPage, ConnectionManager.IConnectionCallbacks
    {
        bool connection;
        public ResultDetailPage(DSScraper.Vehicle incomingVehicle, byte[] incomingImage, string url = "")
        {
            InitializeComponent();
            Debug.WriteLine("crawling...");
            CrawlVehicle(url, incomingVehicle);
            DisableUI();
            Image stockVehicleImage = new Image() { WidthRequest = 90, Aspect = Aspect.AspectFit };
            stockVehicleImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(incomingImage));
            StockImageHolder.HorizontalOptions = LayoutOptions.Fill;
            StockImageHolder.VerticalOptions = LayoutOptions.FillAndExpand;
            StockImageHolder.Content = stockVehicleImage;
        }


        public ResultDetailPage(DSScraper.Vehicle incomingVehicle, string url)
        {
            InitializeComponent();
            Debug.WriteLine("crawling...");
            CrawlVehicle(url, incomingVehicle);
            DisableUI();
        }
        
        public ResultDetailPage(object url)
        {
            InitializeComponent();
            DSScraper.Vehicle incomingVehicle = null;
            Debug.WriteLine("crawling...");
            CrawlVehicle(url.ToString(), incomingVehicle);
            DisableUI();
        }

        public ResultDetailPage(string url)
        {
            InitializeComponent();
            DSScraper.Vehicle incomingVehicle = null;
            Debug.WriteLine("crawling...");
            CrawlVehicle(url.ToString(), incomingVehicle);
            DisableUI();
        }
        

        private void DisableUI()
        {
            //set the file scraping to busy
            obscureView.IsVisible = true;
            ModelLabel.IsVisible = false;
            ModelStylingIDLabel.IsVisible = false;
            EngineLabel.IsVisible = false;
            EngineLabel1.IsVisible = false;
            TrimLabel.IsVisible = false;
            TransmissionLabel.IsVisible = false;
            TransmissionLabel1.IsVisible = false;
            DriveTypeLabel.IsVisible = false;
            ISCLabel.IsVisible = false;
            ExteriorColorLabel.IsVisible = false;
            LocationLabel.IsVisible = false;
            LocationLabel1.IsVisible = false;

        }

        private void CrawlVehicle(string incomingURL, DSScraper.Vehicle thisVehicle)
        {
            connection = ConnectionManager.IsConnected();
            if (connection)
            {
                if (string.IsNullOrEmpty(incomingURL))
                {
                    DSScraper DSScraper = new DSScraper(this);
                    DSScraper.DSCraw(thisVehicle);
                    Debug.WriteLine("crawled with DSScraper");
                }
                else
                {
                    DSScraper DSScraper = new DSScraper(this);
                    DSScraper.DSCraw(incomingURL);
                    Debug.WriteLine("crawled with DSScraper");
                }

                vehicle_type.Text = "none";
            }
            else
            {
                OnRefreshing();
            }
        }

        #region private methods and private fields
        
        private async void OnRequestTopTenCompletion(DSScraper.Vehicle vehicleWithData, byte[] stockImageBytes)
        {
            
            if (vehicleWithData.imageURL == null) vehicleWithData.imageURL = "null";
            if (vehicleWithData.vehicleURL == null) vehicleWithData.vehicleURL = "null";
            StatusIndicator.IsRunning = false;
            
            //populate forms with XAML
            populateVehicle(vehicleWithData);
            OnRefreshing();

            StockImageHolder.Content = null;
            try
            {
                Image stockVehicleImage = new Image() { WidthRequest = 90, Aspect = Aspect.AspectFit };
                stockVehicleImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(stockImageBytes));
                StockImageHolder.HorizontalOptions = LayoutOptions.Fill;
                StockImageHolder.VerticalOptions = LayoutOptions.FillAndExpand;
                StockImageHolder.Content = stockVehicleImage;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                StockImageHolder.Content = null;
                
                
            }
            

        }

        private void populateVehicle(DSScraper.Vehicle vehicle)
        {
            #region populate all the fields
            CarImageHolder.BindingContext = vehicle;

            if (vehicle.model1 == null || vehicle.model1.Replace(" ", "") == "")
            {
                ModelLabel.IsVisible = false;
            }
            else
            {
                ModelLabel.BindingContext = vehicle;
                ModelLabel.IsVisible = true;
            }

            if (vehicle.modelStyleId == null || vehicle.modelStyleId.Replace(" ", "") == "")
            {
                ModelStylingIDLabel.IsVisible = false;
            }
            else
            {
                ModelStylingIDLabel.BindingContext = vehicle;
                ModelStylingIDLabel.IsVisible = true;
            }


            if (vehicle.engine1 == null || vehicle.engine1.Replace(" ", "") == "")
            {
                EngineLabel.IsVisible = false;
                EngineLabel1.IsVisible = false;
            }
            else
            {
                EngineLabel.BindingContext = vehicle;
                EngineLabel1.BindingContext = vehicle;
                EngineLabel.IsVisible = true;
                EngineLabel1.IsVisible = true;
            }

            if (vehicle.trim == null || vehicle.trim.Replace(" ", "") == "")
            {
                TrimLabel.IsVisible = false;
            }
            else
            {
                TrimLabel.BindingContext = vehicle;
                TrimLabel.IsVisible = true;
            }

            if (vehicle.transmission == null || vehicle.transmission.Replace(" ", "") == "")
            {
                TransmissionLabel.IsVisible = false;
                TransmissionLabel1.IsVisible = false;
            }
            else
            {
                TransmissionLabel.BindingContext = vehicle;
                TransmissionLabel1.BindingContext = vehicle;
                TransmissionLabel.IsVisible = true;
                TransmissionLabel1.IsVisible = true;
            }

            if (vehicle.drivetype == null || vehicle.drivetype.Replace(" ", "") == "")
            {
                DriveTypeLabel.IsVisible = false;
            }
            else
            {
                DriveTypeLabel.BindingContext = vehicle;
                DriveTypeLabel.IsVisible = true;
            }

            if (vehicle.isc == null || vehicle.isc.Replace(" ", "") == "")
            {
                ISCLabel.IsVisible = false;
            }
            else
            {
                ISCLabel.BindingContext = vehicle;
                ISCLabel.IsVisible = true;
            }
            if (vehicle.exteriorcolor == null || vehicle.exteriorcolor.Replace(" ", "") == "")
            {
                ExteriorColorLabel.IsVisible = false;
            }
            else
            {
                ExteriorColorLabel.BindingContext = vehicle;
                ExteriorColorLabel.IsVisible = true;
            }

            if (vehicle.location == null || vehicle.location.Replace(" ", "") == "")
            {
                LocationLabel.IsVisible = false;
                LocationLabel1.IsVisible = false;
            }
            else
            {
                LocationLabel.BindingContext = vehicle;
                LocationLabel1.BindingContext = vehicle;
                LocationLabel.IsVisible = true;
                LocationLabel1.IsVisible = true;
            }

            #endregion
        }

        #endregion

        #region list item templates
        private static DataTemplate FirstListItemTemplate { get; } = CreateBulletItemTemplate();
        private static DataTemplate SecondListItemTemplate { get; } = CreateBulletItemTemplate();
        private static DataTemplate ThirdListItemTemplate { get; } = CreateBulletItemTemplate();

        private static DataTemplate CreateBulletItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Label bulletLabel = new Label() { FontSize = 14, TextColor = Color.FromRgb(16, 16, 16), Text = "• " };
                Label itemLabel = new Label() { FontSize = 14, TextColor = Color.FromRgb(16, 16, 16) };
                itemLabel.SetBinding(Label.TextProperty, ".");

                StackLayout itemLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                itemLayout.Children.Add(bulletLabel);
                itemLayout.Children.Add(itemLabel);

                return new ViewCell() { View = itemLayout };
            });
        }
        #endregion

        #region call backs and interface methods


        public void RequestCompleted(DSScraper.Vehicle vehicle, byte[] imageBytes)
        {      
            Device.BeginInvokeOnMainThread(() =>
            {
                OnRequestTopTenCompletion(vehicle, imageBytes);
                OnRefreshing();
            });
        }

        public void RequestFailed(string errorMessage)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                loadingRing.IsRunning = false;
                loadingRing.IsVisible = false;

                StockImageHolder.Content = null;

                vehicle_type.Text = errorMessage;

                DisplayAlert("Notice", "Failed to connect due to " + errorMessage + " Restart scraping.", "Okay");
                
            });

            OnRefreshing();
        }
        #endregion

        #region network indicator
        protected void ShowActivityIndicator()
        {
            obscureView.IsVisible = true;
        }
        protected void HideActivityIndicator()
        {
            obscureView.IsVisible = false;
        }
        #endregion

        #region RefreshView code
        async Task OnRefreshing()
        {
            StatusIndicator.IsRunning = false;
            uiRefreshView.IsEnabled = false;

            await System.Threading.Tasks.Task.Delay(1000);
            HideActivityIndicator();
            obscureView.IsVisible = false;
            ModelLabel.IsVisible = true;
            ModelStylingIDLabel.IsVisible = true;
            EngineLabel.IsVisible = true;
            EngineLabel1.IsVisible = true;
            TrimLabel.IsVisible = true;
            TransmissionLabel.IsVisible = true;
            TransmissionLabel1.IsVisible = true;
            DriveTypeLabel.IsVisible = true;
            ISCLabel.IsVisible = true;
            ExteriorColorLabel.IsVisible = true;
            LocationLabel.IsVisible = true;
            LocationLabel1.IsVisible = true;
      
            uiRefreshView.IsEnabled = true;
        }
        #endregion
    }
}
