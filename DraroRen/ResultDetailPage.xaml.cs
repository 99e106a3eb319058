/*
 * Shows a vehicle's window sticker. The constructor requests the sticker XML for the given
 * result's VIN and dealer code, and the connection callbacks either fill the page from that XML or
 * show an alert and close the page. The success handler copies fields from the Result object, then
 * walks the XML section by section. At each step it reloads a found element's OuterXml into a
 * fresh XmlDocument, so later tag lookups stay inside that element. setListView turns one feature
 * section into a list with an estimated height, and the share and print handlers pass the stored
 * VIN to mainLayout.
 */
using System;
using DraroRen.CustomRenderer;
using DraroRen.Commons;
using DraroRen.ConnectionManager;
using System.Collections.Generic;
using System.Xml;
using Xamarin.Forms;
using System.Diagnostics;
using System.Globalization;
using DraroRen.Model;
using DraroRen.SQLLite;

namespace DraroRen
{
    public partial class ResultDetailPage : ContentPage , IConnectionCallbacks
    {
        /// <summary>
        /// Vehicle passed to the constructor. The success callback and the share and print handlers
        /// read it again.
        /// </summary>
        Result result;
        MainController mainController;
        /// <summary>
        /// User name from the saved login preferences, sent with the share and print analytics
        /// calls.
        /// </summary>
        string userId;

        public ResultDetailPage(Result result)
        {
            InitializeComponent();
            // Templates are set here, before the success callback assigns any ItemsSource, so rows
            // are built with the right layout from the start.
            packageListView.ItemTemplate = CreateNameCodeTemplate();
            optionListView.ItemTemplate = CreateNameCodeTemplate();
            safetyListView.ItemTemplate = SafetyItemTemplate;
            interiorListView.ItemTemplate = InteriorItemTemplate;
            exteriorListView.ItemTemplate = ExteriorItemTemplate;
            engineListView.ItemTemplate = CreateBulletTemplate();
            this.Title = "WINDOW STICKER";
            // The page is its own binding context, so bindings in its XAML resolve against the
            // page's properties.
            this.BindingContext = this;
            this.IsBusy = true;
            mainController = MainController.GetInstance();

            LoginModel loginDetails = SQLiteManager.SharedInstance().GetUserPreferences();
            userId = loginDetails.UserName;

            this.result = result;
            if (result != null)
            {
                this.IsBusy = true;
                // Passes this page as the callback target. The reply comes back through
                // ConnectionWasSuccessfulWithResult or ConnectionFailedWithError, tagged with
                // WindowStickerRequestServerHit, which the success handler checks.
                mainController.GetWindowSticker(result.vin, result.dlrcode, this,Defines.WindowStickerRequestServerHit);
            }
            else
            {
                this.IsBusy = false;
                // The work is queued rather than run inline, so the alert and pop happen after
                // construction finishes. The alert is not awaited, so the pop starts at once.
                Device.BeginInvokeOnMainThread(() => //once this page is pushed
                {
                    DisplayAlert("Alert", "Sticker Unavailable.", "Ok");
                    this.Navigation.PopAsync();
                });
            }

        }

        void OnCloseClicked(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        /// <summary>
        /// Sets the VIN on mainLayout before asking it to share its contents as a bitmap, then
        /// records the share for the user. Any exception is only written to the console.
        /// </summary>
        void OnShareClicked(object sender, EventArgs e)
        {
            try
            {
                mainLayout.vin = result.vin;
                mainLayout.OnShareBitmap(mainLayout, new EventArgs());
                mainController.CaptureShareAnalytics(userId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same steps as sharing, but prints the bitmap and records print analytics instead.
        /// </summary>
        void OnPrintClicked(object sender, EventArgs e)
        {
            try
            {
                mainLayout.vin = result.vin;
                mainLayout.OnPrintBitmap(mainLayout, new EventArgs());
                mainController.CapturePrintAnalytics(userId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }


        #region Connection Mgr Implementation

     /// <summary>
     /// Handles a finished request, acting only on the window sticker request ID. obj is cast to a
     /// dictionary whose entry under that ID holds the sticker XML as text. Inside the try, any
     /// exception while building the page shows an alert and closes the page.
     /// </summary>
     public   void ConnectionWasSuccessfulWithResult(object obj, string RequestID)
        {
            if (RequestID.Equals(Defines.WindowStickerRequestServerHit))
            {
                var result = (Dictionary<string, object>)obj;
                var stringXml = (string)result[RequestID];
                try
                {
                    // The content is made visible before parsing. So if the status is "fail" with
                    // no error text, the page stays open showing whatever fields were already set.
                    rootLayout.IsVisible = true;

                    // The exterior image is used as a full URI, while the interior image path gets
                    // the prefix from Utilities.getImagePrefix().
                    extImage.Source = ImageSource.FromUri(new Uri(this.result.image));
                    intImage.Source = ImageSource.FromUri(new Uri(Utilities.getImagePrefix() + this.result.intImage));
                    trimName.Text = "Trim: " + this.result.trimName;
                    vin.Text = this.result.vin;
                    dlrName.Text = this.result.dlrname;

                    warrYear.Text = "2008-" + DateTime.Now.Year + " Vehicles:";
                    double destVal = 0;
                    // The destination fee is parsed only when it has more than one character. For
                    // example, "995.75" shows "$ 995". A parsed value of 1 or less shows "$ 0" but
                    // stays in destVal. A non-numeric value throws and ends in the outer catch.
                    if (this.result.destFee != null && this.result.destFee.Length > 1)
                    {
                        destVal = Convert.ToDouble(this.result.destFee);
                        if (destVal > 1.0f)
                        {
                            destFee.Text = "$ " + ((int)destVal).ToString();
                        }
                        else
                        {
                            destFee.Text = "$ 0";
                        }
                    }
                    else
                    {
                        destFee.Text = "$ 0";
                    }
                    int msrpVal = 0;
                    try
                    {
                        // Drops the first two characters before parsing, so "$ 34995" gives 34995.
                        // If this fails, the MSRP, the destination fee and its label all fall back
                        // to zero, which keeps the later total consistent.
                        msrpVal = Convert.ToInt32(this.result.msrp.Substring(2, this.result.msrp.Length - 2));
                    }
                    catch (Exception e)
                    {
                        msrpVal = 0;
                        destVal = 0;
                        destFee.Text = "$ 0";
                    }
                    totalMSRP.Text = "$ " + msrpVal.ToString();

                    // Running base price: MSRP minus destination fee, reduced further below by the
                    // package and option prices.
                    int total = msrpVal - (int)destVal;

                    XmlDocument stickerXmlDoc = new XmlDocument();
                    // With no resolver, external entities or DTDs referenced by the response are
                    // not fetched.
                    stickerXmlDoc.XmlResolver = null;
                    stickerXmlDoc.LoadXml(stringXml);
                    XmlElement root = stickerXmlDoc.DocumentElement;
                    // The root's status attribute picks the branch. "ok" fills the page, "fail"
                    // closes it only when an error message is present, and any other value closes
                    // it. A missing attribute throws and lands in the catch.
                    String status = root.Attributes["status"].Value;
                    if (status.Equals("ok"))
                    {
                        // GetElementsByTagName searches all descendants, not only direct children,
                        // so only the first match anywhere is used.
                        XmlNodeList windowSticker = root.GetElementsByTagName("windowSticker");
                        if (windowSticker != null && windowSticker.Count > 0)
                        {
                            XmlDocument stickerDoc = new XmlDocument();
                            // Loading the element's OuterXml into its own document limits later
                            // lookups to windowSticker. Each nested section below uses the same
                            // pattern.
                            stickerDoc.LoadXml(windowSticker[0].OuterXml);
                            var description = this.result.mdlyear + " " + this.result.carlineName + " " + this.result.trimName + " WINDOW STICKER";
                            vehicleDesc.Text = description;

                            XmlNodeList assure = stickerDoc.GetElementsByTagName("assurance");
                            if (assure != null && assure.Count > 0)
                            {
                                assurance.Text = assure[0].InnerText;
                            }

                            // All vehicle data is handled inside this block: drivetrain, colors,
                            // packages, options, pricing and the disclaimer. Without a vehicle
                            // element none of these labels are touched, and the base price label
                            // is never set.
                            XmlNodeList vehicles = stickerDoc.GetElementsByTagName("vehicle");
                            if (vehicles != null && vehicles.Count > 0)
                            {
                                XmlDocument vehicleDoc = new XmlDocument();
                                vehicleDoc.LoadXml(vehicles[0].OuterXml);

                                XmlNodeList trans = vehicleDoc.GetElementsByTagName("transmission");

                                // Text of two characters or fewer counts as empty and hides the
                                // label. The engine and the exterior and interior color lines
                                // follow the same rule.
                                if (trans != null && trans.Count > 0 && trans[0].InnerText.Length > 2)
                                {
                                    // this. selects the page's label, because a local variable
                                    // with the same name holds the XML nodes.
                                    this.trans.Text = "Trans: " + trans[0].InnerText;
                                }
                                else
                                {
                                    this.trans.IsVisible = false;
                                }

                                XmlNodeList engine = vehicleDoc.GetElementsByTagName("engine");
                                if (engine != null && engine.Count > 0 && engine[0].InnerText.Length > 2)
                                {
                                    this.engine.Text = "Engine: " + engine[0].InnerText;
                                }
                                else
                                {
                                    this.engine.IsVisible = false;
                                }

                                XmlNodeList extColor = vehicleDoc.GetElementsByTagName("exteriorColor");
                                if (extColor != null && extColor.Count > 0 && extColor[0].InnerText.Length > 2)
                                {
                                    this.extColor.Text = "Exterior: " + extColor[0].InnerText;
                                }
                                else
                                {
                                    this.extColor.IsVisible = false;
                                }

                                XmlNodeList intColor = vehicleDoc.GetElementsByTagName("interiorColor");
                                XmlNodeList intMaterial = vehicleDoc.GetElementsByTagName("interiorMaterial");

                                if (intColor != null && intColor.Count > 0 && intColor[0].InnerText.Length > 2)
                                {
                                    // Material is added only after the color passes its length
                                    // check, so material never shows on its own.
                                    if (intMaterial != null && intMaterial.Count > 0)
                                    {
                                        this.intColor.Text = "Interior: " + intColor[0].InnerText + " " + intMaterial[0].InnerText;
                                    }
                                    else
                                    {
                                        this.intColor.Text = "Interior: " + intColor[0].InnerText;
                                    }


                                }
                                else
                                {
                                    this.intColor.IsVisible = false;
                                }

                                int optionsTotal = 0;
                                // Rough number of characters per visible line, used to estimate
                                // how many lines a row wraps to. Android fits fewer characters per
                                // line.
                                int chars = Device.RuntimePlatform == Device.Android ? 35 : 40;
                                XmlNodeList packages = vehicleDoc.GetElementsByTagName("packages");
                                if (packages != null && packages.Count > 0)
                                {

                                    XmlDocument packageDoc = new XmlDocument();
                                    packageDoc.LoadXml(packages[0].OuterXml);

                                    XmlNodeList package = packageDoc.GetElementsByTagName("package");
                                    if (package != null && package.Count > 0)
                                    {
                                        double height = 0;
                                        var packageList = new List<CommonDO>();
                                        foreach (XmlNode node in package)
                                        {
                                            CommonDO packageObj = new CommonDO();
                                            var pdoc = new XmlDocument();
                                            pdoc.LoadXml(node.OuterXml);
                                            Console.WriteLine(node.OuterXml);
                                            XmlNodeList descr = pdoc.GetElementsByTagName("description");
                                            if (descr != null && descr.Count > 0)
                                            {
                                                // Uses the last description element found anywhere
                                                // in the package as the row name, whereas options
                                                // use the first.
                                                packageObj.name = descr[descr.Count - 1].InnerText;
                                                int stringLen = descr[descr.Count - 1].InnerText.Length;
                                                // Each estimated line adds 25 to the list height.
                                                // For example, a 90-character description on Android
                                                // gives 90/35 = 2, plus 1, so 3 lines add 75.
                                                int div = (stringLen / chars) + 1;
                                                height = height + (25 * div);
                                            }

                                            XmlNodeList price = pdoc.GetElementsByTagName("formatted-msrp");
                                            if (price != null && price.Count > 0)
                                            {
                                                packageObj.code = "$ " + price[0].InnerText;
                                                try
                                                {
                                                    // Thousands separators are accepted under the
                                                    // invariant culture, so "1,250" adds 1250. A price
                                                    // that is not a plain integer, such as one with
                                                    // decimals, is left out of the total but still
                                                    // shown.
                                                    optionsTotal = optionsTotal + int.Parse(price[0].InnerText, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
                                                }
                                                catch (Exception e)
                                                {

                                                }

                                            }

                                            packageList.Add(packageObj);
                                        }

                                        packageListView.ItemsSource = packageList;
                                        // Gives the list an explicit height from the line estimate
                                        // instead of letting it size itself.
                                        packageListView.HeightRequest = height;
                                    }
                                }
                                else
                                {
                                    // The section is hidden only when there is no packages
                                    // element. A packages element with no package children leaves
                                    // the section shown with no rows.
                                    packageSL.IsVisible = false;
                                }

                                XmlNodeList options = vehicleDoc.GetElementsByTagName("options");
                                if (options != null && options.Count > 0)
                                {


                                    XmlDocument optionDoc = new XmlDocument();
                                    optionDoc.LoadXml(options[0].OuterXml);

                                    XmlNodeList option = optionDoc.GetElementsByTagName("option");
                                    if (option != null && option.Count > 0)
                                    {
                                        double height = 0;
                                        var optionList = new List<CommonDO>();
                                        foreach (XmlNode node in option)
                                        {
                                            CommonDO optionObj = new CommonDO();
                                            var pdoc = new XmlDocument();
                                            pdoc.LoadXml(node.OuterXml);
                                            XmlNodeList descr = pdoc.GetElementsByTagName("description");                                      
                                            if (descr != null && descr.Count > 0)
                                            {
                                                optionObj.name = descr[0].InnerText;
                                                int stringLen = descr[0].InnerText.Length;
                                                int div = (stringLen / chars) + 1;
                                                height = height + (25 * div);
                                            }

                                            // Options read the formattedMsrp tag, while packages
                                            // read formatted-msrp.
                                            XmlNodeList price = pdoc.GetElementsByTagName("formattedMsrp");
                                            if (price != null && price.Count > 0)
                                            {
                                                // On Android, a name longer than one estimated line
                                                // gets its price with leading spaces and no gap
                                                // after the dollar sign, instead of "$ ".
                                                if (Device.RuntimePlatform == Device.Android && optionObj.name.Length > chars)
                                                {
                                                    optionObj.code = "     $" + price[0].InnerText;
                                                }
                                                else
                                                {
                                                    optionObj.code = "$ " + price[0].InnerText;
                                                }

                                                try
                                                {
                                                    optionsTotal = optionsTotal + int.Parse(price[0].InnerText, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
                                                }
                                                catch (Exception e)
                                                {

                                                }

                                            }

                                            optionList.Add(optionObj);
                                        }

                                        optionListView.ItemsSource = optionList;
                                        optionListView.HeightRequest = height;
                                    }
                                }
                                else
                                {
                                    optionSL.IsVisible = false;
                                }

                                // Example: MSRP 35000, destination fee 995, and package and option
                                // prices of 1500 and 250 give 35000 - 995 - 1750 = 32255, shown as
                                // the base price.
                                total = total - optionsTotal;
                                msrp.Text = "$ " + total.ToString();

                                XmlNodeList disclaimer = vehicleDoc.GetElementsByTagName("generalDisclaimer");

                                // The disclaimer label is overwritten only when the text is longer
                                // than two characters; otherwise it keeps whatever text it already
                                // had.
                                if (disclaimer != null && disclaimer.Count > 0 && disclaimer[0].InnerText.Length > 2)
                                {
                                    generalDisclaimer.Text = disclaimer[0].InnerText;
                                }
                            }

                            // Dealer fields come from the first address element. The street, the
                            // city line and the phone are each set only when present.
                            XmlNodeList dealers = stickerDoc.GetElementsByTagName("dealer");
                            if (dealers != null && dealers.Count > 0)
                            {
                                XmlDocument dealerDoc = new XmlDocument();
                                dealerDoc.LoadXml(dealers[0].OuterXml);

                                XmlNodeList addressNodes = dealerDoc.GetElementsByTagName("address");
                                if (addressNodes != null && addressNodes.Count > 0)
                                {
                                    XmlDocument addressDoc = new XmlDocument();
                                    addressDoc.LoadXml(addressNodes[0].OuterXml);

                                    XmlNodeList add1 = addressDoc.GetElementsByTagName("street1");
                                    XmlNodeList city = addressDoc.GetElementsByTagName("city");
                                    XmlNodeList state = addressDoc.GetElementsByTagName("state");
                                    XmlNodeList zip = addressDoc.GetElementsByTagName("zipcode");
                                    XmlNodeList phone = addressDoc.GetElementsByTagName("phone");

                                    if (add1 != null && add1.Count > 0)
                                    {
                                        dlrAdd1.Text = add1[0].InnerText;
                                    }
                                    if (city != null && city.Count > 0)
                                    {

                                        String cit = city[0].InnerText;
                                        Console.WriteLine("city:" + cit);
                                        if (state != null && state.Count > 0)
                                        {
                                            // City, state and an optional ZIP form one line,
                                            // "<city>, <state> <zip>", with the city trimmed.
                                            // Without a state, the line is left unset.
                                            dlrAdd2.Text = cit.Trim() + ", " + state[0].InnerText + (zip != null && zip.Count > 0 ? " " + zip[0].InnerText : "");
                                        }
                                    }

                                    if (phone != null && phone.Count > 0)
                                    {
                                        dlrAdd3.Text = "Phone: " + phone[0].InnerText;
                                    }
                                }
                            }

                            // Each feature group is filled by setListView, which hides its own
                            // section when the group or its items are missing. With no
                            // standardFeatures at all, the whole features block is hidden.
                            XmlNodeList standardF = stickerDoc.GetElementsByTagName("standardFeatures");
                            if (standardF != null && standardF.Count > 0)
                            {
                                XmlDocument standardFDoc = new XmlDocument();
                                standardFDoc.LoadXml(standardF[0].OuterXml);

                                setListView(standardFDoc, "safetyAndSecurityFeatures", "safetyAndSecurityFeature"
                                           ,safetyListView,SafetyIns);

                                setListView(standardFDoc, "interiorFeatures", "interiorFeature"
                                           ,interiorListView,interiorIns);

                                setListView(standardFDoc, "exteriorFeatures", "exteriorFeature"
                                           , exteriorListView,exteriorIns);

                                setListView(standardFDoc, "engineAndMechanicalFeatures", "engineAndMechanicalFeature"
                                           , engineListView,engineIns);
                            }
                            else
                            {
                                featuresIns.IsVisible = false;
                            }

                            // Fuel values are copied as given when they are non-empty; only the
                            // estimated annual cost gets a "$ " prefix.
                            XmlNodeList fuel = stickerDoc.GetElementsByTagName("fuelInformation");
                            if (fuel != null && fuel.Count > 0)
                            {
                                XmlDocument fuelDoc = new XmlDocument();
                                fuelDoc.LoadXml(fuel[0].OuterXml);

                                XmlNodeList chy = fuelDoc.GetElementsByTagName("cityMPG");
                                if (chy != null && chy.Count > 0 && chy[0].InnerText.Length > 0)
                                {
                                    cityMPG.Text = chy[0].InnerText;
                                }

                                XmlNodeList hwy = fuelDoc.GetElementsByTagName("highwayMPG");
                                if (hwy != null && hwy.Count > 0 && hwy[0].InnerText.Length > 0)
                                {
                                    highwayMPG.Text = hwy[0].InnerText;
                                }

                                XmlNodeList fuelcost = fuelDoc.GetElementsByTagName("estimatedAnnualFuelCost");
                                if (fuelcost != null && fuelcost.Count > 0 && fuelcost[0].InnerText.Length > 0)
                                {
                                    fuelCost.Text = "$ " + fuelcost[0].InnerText;
                                }

                                XmlNodeList epaTexts = fuelDoc.GetElementsByTagName("epaTexts");
                                if (epaTexts != null && epaTexts.Count > 0)
                                {
                                    XmlDocument epaDoc = new XmlDocument();
                                    epaDoc.LoadXml(epaTexts[0].OuterXml);

                                    XmlNodeList epaText = epaDoc.GetElementsByTagName("epaText");
                                    // The two EPA lines need at least two epaText elements, and
                                    // the block is hidden with fewer. With no epaTexts element at
                                    // all, the block is left as it is.
                                    if (epaText != null && epaText.Count > 1)
                                    {
                                        epa1.Text = epaText[0].InnerText + ".";
                                        epa2.Text = epaText[1].InnerText;
                                    }
                                    else
                                    {
                                        epaIns.IsVisible = false;
                                    }
                                }
                            }

                            XmlNodeList warr = stickerDoc.GetElementsByTagName("warranties");
                            if (warr != null && warr.Count > 0)
                            {
                                XmlDocument warrDoc = new XmlDocument();
                                warrDoc.LoadXml(warr[0].OuterXml);

                                XmlNodeList warData = warrDoc.GetElementsByTagName("warranty");
                                // The first four warranty entries are shown as bullets, so at
                                // least four are required; with fewer, the warranty block is
                                // hidden.
                                if (warData != null && warData.Count > 3)
                                {
                                    warr1.Text = "• " + warData[0].InnerText;
                                    warr2.Text = "• " + warData[1].InnerText;
                                    warr3.Text = "• " + warData[2].InnerText;
                                    warr4.Text = "• " + warData[3].InnerText;
                                }
                                else
                                {
                                    warrantyIns.IsVisible = false;
                                }
                            }
                        }
                    }
                    else if (status.Equals("fail"))
                    {
                        // The page closes only if the first error element has text. A "fail" with
                        // no errors leaves the page open.
                        XmlNodeList errors = root.GetElementsByTagName("errors");
                        if (errors != null && errors.Count > 0)
                        {
                            XmlDocument errorsDoc = new XmlDocument();
                            errorsDoc.LoadXml(errors[0].OuterXml);

                            XmlNodeList errorsData = errorsDoc.GetElementsByTagName("error");
                            if (errorsData != null && errorsData.Count > 0 && errorsData[0].InnerText.Length > 0)
                            {
                                // DisplayAlert is not awaited, so PopAsync starts while the alert
                                // is still showing.
                                DisplayAlert("Alert", "Sticker Unavailable.", "Ok");
                                this.Navigation.PopAsync();
                            }
                        }
                    }
                    else
                    {
                        DisplayAlert("Alert", "Sticker Unavailable.", "Ok");
                        this.Navigation.PopAsync();
                    }
                }
                catch (Exception e)
                {
                    // Any parsing, conversion or URI error ends here. The trace is printed and the
                    // page closes with the same alert.
                    Console.WriteLine(e.StackTrace);
                    DisplayAlert("Alert", "Sticker Unavailable.", "Ok");
                    this.Navigation.PopAsync();
                }
                // Cleared after every branch above, including the catch, so the busy state ends
                // once a sticker response has been handled.
                this.IsBusy = false;
                }
        }

        /// <summary>
        /// Failure path for the request: stops the busy state, shows an alert and pops the page,
        /// whatever the request ID.
        /// </summary>
        public  void ConnectionFailedWithError(object error, string RequestID)
        {
            this.IsBusy = false;
            DisplayAlert("Alert", "Sticker Unavailable.", "Ok");
            this.Navigation.PopAsync();
        }

        /// <summary>
        /// Fills one feature list from the first primaryTag element in mainDoc, using each tag
        /// element's text as a row. When the section or its items are missing, both the list and
        /// its enclosing section sl are hidden.
        /// </summary>
        public void setListView(XmlDocument mainDoc,string primaryTag,string tag,ListView lv,StackLayout sl)
        {
            XmlNodeList sectionNodes = mainDoc.GetElementsByTagName(primaryTag);
            double height = 0;
             // Each line is 24 high on Android and 20 on other platforms, and lines are estimated
             // at 45 characters. For example, a 100-character item on a non-Android platform adds
             // (100/45 + 1) * 20 = 60.
             int rowHeight = Device.RuntimePlatform == Device.Android ? 24 : 20;
             if (sectionNodes != null && sectionNodes.Count > 0)
            {
                XmlDocument sectionDoc = new XmlDocument();
                sectionDoc.LoadXml(sectionNodes[0].OuterXml);

               
                XmlNodeList items = sectionDoc.GetElementsByTagName(tag);
                if (items != null && items.Count > 0)
                {
                    List<string> itemTexts = new List<string>();
                    foreach (XmlNode node in items)
                    {                         
                        itemTexts.Add(node.InnerText);
                        int stringLen = node.InnerText.Length;
                        int div = (stringLen / 45) + 1;
                        height = height + (rowHeight * div);

                    }

                    // Items are plain strings, matching the "." binding in the bullet templates.
                    lv.ItemsSource = itemTexts;
                    lv.HeightRequest = height;

                }
                else
                {
                    sl.IsVisible = false;
                    lv.IsVisible = false;
                }
            }
            else
            {
                sl.IsVisible = false;
                lv.IsVisible = false;
            }

        }

        /// <summary>
        /// Adds one row per item to column 0 of grid, at row index i; each row holds a dash label
        /// and the item text. A missing section leaves the grid untouched, while a section with no
        /// items hides the grid.
        /// </summary>
        void AddLabelToGrid(XmlDocument mainDoc, string primaryTag, string tag, Grid grid)
        {
            XmlNodeList sectionNodes = mainDoc.GetElementsByTagName(primaryTag);
            if (sectionNodes != null && sectionNodes.Count > 0)
            {
                XmlDocument sectionDoc = new XmlDocument();
                sectionDoc.LoadXml(sectionNodes[0].OuterXml);

                XmlNodeList items = sectionDoc.GetElementsByTagName(tag);
                if (items != null && items.Count > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {

                        StackLayout layout = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Center
                        };

                        Label lbl = new Label
                        {
                            Text = "-     ",
                            TextColor = ItemTextColor,
                            FontSize = 14
                        };
                        layout.Children.Add(lbl);

                        Label lblq = new Label
                        {
                            Text = items[i].InnerText,
                            TextColor = ItemTextColor,
                            FontSize = 14
                        };
                        layout.Children.Add(lblq);


                        grid.Children.Add(layout, 0, i);
                    }

                }
                else
                {
                    grid.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Clears the selection after a tap so the row does not stay highlighted. Taps that carry
        /// no item are ignored.
        /// </summary>
        public void ListviewTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return; //ie., user clicked on separator, which is not an actual cell
            }
            ListView listView = sender as ListView;
            if (listView != null)
            {
                listView.SelectedItem = null;
            }
        }

        #endregion
    }
}
