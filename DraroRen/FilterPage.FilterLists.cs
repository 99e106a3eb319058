/*
 * Drives the filter page's lists. Each expand handler checks that the earlier selections in req
 * are long enough, then either toggles a list that is already loaded or asks mc for the data. mc
 * answers through ConnectionWasSuccessfulWithResult or ConnectionFailedWithError with the same
 * request ID. The success handler parses the XML reply and fills the matching collection through
 * populateValues, populateTrims or populateStatus. It then adds an ALL row where there is more
 * than one entry and expands the list. The collections, req and IsBusy are shared by all handlers,
 * and a list left empty is fetched again on its next expand.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Collections.Generic;
using Plugin.InputKit.Shared.Controls;
using CheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

using DraroRen.Commons;
using DraroRen.Model;
using System.IO;
using DraroRen.ConnectionManager;

namespace DraroRen
{
    public partial class FilterPage : ContentPage, IConnectionCallbacks
    {
        public void ConnectionWasSuccessfulWithResult(object result, string RequestID)
        {
            // The busy flag is cleared before parsing; branches that start another request set it
            // again.
            IsBusy = false;
            // The result is a dictionary keyed by request ID that holds the XML text; this cast
            // and lookup run before the try, so a wrong type or missing key is not handled by the
            // catch below.
            string resultString = (string)((Dictionary<string, object>)result)[RequestID];

            try
			{
                XmlDocument xDoc = new XmlDocument();
				// With no resolver, external resources that the reply refers to are not fetched
				// while it loads.
				xDoc.XmlResolver = null;
				xDoc.LoadXml(resultString);
				XmlElement root = xDoc.DocumentElement;

				// The request ID picks the list the reply belongs to; each branch builds a new
				// collection, so a reply replaces earlier entries instead of adding to them.
				if (RequestID.Equals(Defines.GetMdlYearsRequestServerHit))
				{
					mdlYears = new ObservableCollection<Filter>();
					populateValues(root, mdlYears);
					Utilities.ExpandListView(mdlYearsListView, mdlYears, expandModelYearsButton, mdlYearsBoxView);
				}
				else if (RequestID.Equals(Defines.GetCarlinesRequestServerHit))
				{
					carlines = new ObservableCollection<Filter>();
					populateValues(root, carlines);
					Utilities.ExpandListView(carlinesListView, carlines, expandModelButton, modelBoxView);
				}
				else if (RequestID.Equals(Defines.GetTrimsRequestServerHit))
				{
					trims = new ObservableCollection<Filter>();
					populateTrims(root, trims);
					// branch to add ALL option at front of filter list
					AddSelectAll(trims, "ALL TRIMS");

					// AddSelectAll leaves an empty list empty, so a count of zero here means no
					// trims came back.
					if (trims.Count > 0) {
						Utilities.ExpandListView(trimListView, trims, expandTrimButton, trimBoxView);
					} else {
						DisplayAlert("Alert", "No Trims found for selected values.", "Ok");
					}
				}
				else if (RequestID.Equals(Defines.GetExtColorsRequestServerHit))
				{
					extColors = new ObservableCollection<Filter>();
					populateValues(root, extColors);
					// branch to add ALL option at front of filter list
					AddSelectAll(extColors, "ALL EXTERIOR COLORS");

					if (extColors.Count > 0) {
						Utilities.ExpandListView(extColorsListView, extColors, expandExteriorColorButton, extColorBoxView);
					} else {
						DisplayAlert("Alert", "No exterior colors found for selected values.", "Ok");
					}
				}
				else if (RequestID.Equals(Defines.GetIntColorsRequestServerHit))
				{
					intColors = new ObservableCollection<Filter>();
					populateValues(root, intColors);
					// branch to add ALL option at front of filter list
					AddSelectAll(intColors, "ALL INTERIOR COLORS");

					if (intColors.Count > 0) {
						Utilities.ExpandListView(intColorsListView, intColors, expandInteriorColorButton, intColorBoxView);
					} else {
						DisplayAlert("Alert", "No interior colors found for selected values.", "Ok");
					}
				}
				else if (RequestID.Equals(Defines.GetAccessoriesRequestServerHit))
				{
				    accessories = new ObservableCollection<Filter>();
					populateValues(root, accessories);
					// branch to add ALL option at front of filter list
					AddSelectAll(accessories, "ALL ACCESSORIES");

					if (accessories.Count > 0) {
						Utilities.ExpandListView(accessoryListView, accessories, expandAccessoriesButton, accessoryBoxView);
					} else {
						DisplayAlert("Alert", "No accessories found for selected values.", "Ok");
					}
				}
				else if (RequestID.Equals(Defines.GetPackagesRequestServerHit))
				{
					packages = new ObservableCollection<Filter>();
					populateValues(root, packages);
					// branch to add ALL option at front of filter list
					AddSelectAll(packages, "ALL PACKAGES");

					if (packages.Count > 0) {
						Utilities.ExpandListView(packageListView, packages, expandPackageButton, packageBoxView);
					} else {
						DisplayAlert("Alert", "No packages found for selected values.", "Ok");
					}

				}
				else if (RequestID.Equals(Defines.GetStatusRequestServerHit))
				{
					statuses = new ObservableCollection<Filter>();
					populateStatus(root, statuses);
					Utilities.ExpandListView(statusListView, statuses, expandStatusButton, statusBoxView);
				}
				else if (RequestID.Equals(Defines.GetSavedSearchesRequestServerHit))
				{

					// With fewer than two model years loaded, the year list is requested again
					// while the saved-search reply is still being handled.
					if (mdlYears.Count < 2) {
						IsBusy = true;
						mc.CommonGetRequest(Utilities.getAllModelYears(), this, Defines.GetMdlYearsRequestServerHit);
					}

					savedSearches = new ObservableCollection<Filter>();
					// Saved searches are read by tag name, not through CommonDO: each values
					// element is parsed again on its own, and the text of its first code element
					// becomes both Id and Name.
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.XmlResolver = null;
					xmlDoc.LoadXml(resultString);
					XmlNodeList nodeList = xmlDoc.GetElementsByTagName("values");
					if (nodeList != null && nodeList.Count > 0)
					{
						foreach (XmlNode node in nodeList) {
							XmlDocument document = new XmlDocument();
							document.LoadXml(node.OuterXml);

							Filter savedSearch = new Filter ();
							XmlNodeList nameNodesList = document.GetElementsByTagName("code");
							// A values element with no code still adds a Filter, with Id and Name
							// left at their defaults.
							if (nameNodesList != null && nameNodesList.Count > 0)
							{
								savedSearch.Id = nameNodesList[0].InnerText;
								savedSearch.Name = nameNodesList[0].InnerText;
							}

							savedSearches.Add(savedSearch);
						}
					}

					// filterNames is rebuilt only when at least one saved search came back, and
					// the names are joined with no separator, so A and B give AB; with none, the
					// previous value stays.
					if (savedSearches.Count > 0) {
						filterNames = "";
						Utilities.ExpandListView(saveSearchListView, savedSearches, expandSavedSearchesButton, savedSearchBoxView);
						foreach (Filter filter in savedSearches)
						{
							filterNames = filterNames + filter.Name;
						}
					}
				}
			}
			catch (Exception e) {
				// After a parse failure in a saved-search reply, the handler loads model years
				// with no alert, so the page still gets its first list; for any other request it
				// shows a generic error.
				IsBusy = false;
				Console.WriteLine(e.StackTrace);
				if (RequestID.Equals (Defines.GetSavedSearchesRequestServerHit)) {
					IsBusy = true;
					mc.CommonGetRequest(Utilities.getAllModelYears(), this, Defines.GetMdlYearsRequestServerHit);
				} else {
					DisplayAlert ("Error", "Something went wrong. Please try again.", "Ok");
				}

			}
		}

		public void ConnectionFailedWithError(object error, string RequestID)
        {
            IsBusy = false;
			// This is the same fallback as for a parse failure: a failed saved-search load goes on
			// to the model-year request instead of showing an alert.
			if (RequestID.Equals(Defines.GetSavedSearchesRequestServerHit))
			{
				// If saved searches failed, make mdlyears api call
				IsBusy = true;
				mc.CommonGetRequest(Utilities.getAllModelYears(), this, Defines.GetMdlYearsRequestServerHit);
			}
            else
            {
				// The upper-cased request ID is shown to name the call that failed.
				DisplayAlert("Alert", "Server Error in " + RequestID.ToUpper() + ". Please try again.", "Ok");
            }
     
        }
    
		/// <summary>
		/// Deserialises each values element into a CommonDO and adds one Filter for each distinct
		/// entry. If an earlier Filter's Id equals the entry's code, the entry is dropped. If its
		/// Name equals the entry's name, the code is appended to that Id after "!". The Id check is
		/// exact, so (A, Red), (B, Red), (A, Blue) gives Id "A!B" Red plus a separate Id "A" Blue.
		/// </summary>
		private void populateValues(XmlElement root, ObservableCollection<Filter> filters) {

			XmlNodeList nodeList = root.GetElementsByTagName ("values");
			foreach (XmlNode node in nodeList) {
				
				bool newFilter = true;

				XmlDocument document = new XmlDocument();
				document.LoadXml(node.OuterXml);

				XmlSerializer serializer = new XmlSerializer(typeof(CommonDO));
				CommonDO commonDO;
				using (TextReader reader = new StringReader(document.DocumentElement.OuterXml))
				{
					commonDO = (CommonDO)serializer.Deserialize(reader);
				}

				// check if filterId already exists (with same id or name). if it does, create naked filter (without adding id to filter) flow
				foreach(Filter filter in filters) {
					if (filter.Id.Equals (commonDO.code)) {
						newFilter = false;
						break;
					} else if (filter.Name.Equals (commonDO.name)) {
					    newFilter = false;
                        // combine the ids of entries sharing the same name
                        filter.Id = filter.Id + "!" + commonDO.code;  // using ! as a delimiter
                        break;
					}
				}

				// A new entry whose code is exactly "2017" is not added, but such a code can still
				// be merged into an existing Id through a name match above.
				if (newFilter && !commonDO.code.Equals("2017")) {
					// populate filterId and filterName values
					Filter filter = new Filter { Id = (commonDO.code), Name = (commonDO.name), RowCheck = false, Color = "White" };
					filters.Add(filter);
				}       

			}
	    }

		/// <summary>
		/// Works like populateValues but for trims. An entry is skipped only when some Filter has
		/// the same Id and one name contains the other, as with code T1 and the names SE and SE
		/// PLUS. The same code with an unrelated name becomes its own row. The scan does not stop
		/// at a match, Ids are never merged, and names are stored upper-cased.
		/// </summary>
		private void populateTrims(XmlElement root, ObservableCollection<Filter> filters) {

			XmlNodeList nodeList = root.GetElementsByTagName ("values");
			foreach (XmlNode node in nodeList) {

				bool newFilter = true;

				XmlDocument document = new XmlDocument();
				document.LoadXml(node.OuterXml);

				XmlSerializer serializer = new XmlSerializer(typeof(CommonDO));
				CommonDO commonDO;
				using (TextReader reader = new StringReader(document.DocumentElement.OuterXml))
				{
					commonDO = (CommonDO)serializer.Deserialize(reader);
				}

				// check if filterId already exists (with same id or name). if it does, create naked filter (without adding id to filter) flow
				foreach(Filter filter in filters) {
					if (commonDO.code.Equals(filter.Id)) {
						if (commonDO.name.Contains(filter.Name) || filter.Name.Contains(commonDO.name)) {
							newFilter = false;
						} 
					} 
				}

				if (newFilter) {
					// populate filterId and filterName values
					Filter filter = new Filter { Id = (commonDO.code), Name = commonDO.name.ToUpper(), RowCheck = false, Color = "White" };
					filters.Add(filter);
				}       

			}
		}

        /// <summary>
        /// Adds every status entry with no deduplication; codes starting with D begin ticked and
        /// Black, and all others begin unticked and White.
        /// </summary>
        private void populateStatus(XmlElement root, ObservableCollection<Filter> filters)
        {
            XmlNodeList nodeList = root.GetElementsByTagName("values");
            foreach (XmlNode node in nodeList)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(node.OuterXml);

                XmlSerializer serializer = new XmlSerializer(typeof(CommonDO));
                CommonDO commonDO;
                using (TextReader reader = new StringReader(document.DocumentElement.OuterXml))
                {
                    commonDO = (CommonDO)serializer.Deserialize(reader);
                }
                Filter filter = new Filter { Id = (commonDO.code), Name = (commonDO.name), RowCheck = false, Color = "White" };
                filter.RowCheck = commonDO.code.StartsWith("D") ? true : false;
                filter.Color = commonDO.code.StartsWith("D") ? "Black" : "White";
                filters.Add(filter);
            }
        }

        /// <summary>
        /// A list whose HeightRequest is above 30 counts as expanded, so the same button toggles
        /// it; with no saved searches the handler alerts instead.
        /// </summary>
        void expandSavedSearches(object sender, EventArgs e)
		{
			if (savedSearches.Count == 0) {
				DisplayAlert("Alert", "No Saved Searches Available. You can save your search in the result screen.", "Ok");
				return;
			}

			if (saveSearchListView.HeightRequest > 30)
				Utilities.CollapseListView(saveSearchListView, expandSavedSearchesButton, savedSearchBoxView);
			else
				Utilities.ExpandListView(saveSearchListView, savedSearches, expandSavedSearchesButton, savedSearchBoxView);
		}

        void expandModelYears(object sender, EventArgs e)
        {
            if (mdlYearsListView.HeightRequest > 30) {
				Utilities.CollapseListView(mdlYearsListView, expandModelYearsButton, mdlYearsBoxView);
			} else {
                // A single loaded year is treated like an empty list, so the years are requested
                // again, and the reply expands the list.
                if (mdlYears.Count > 1) {
					Utilities.ExpandListView(mdlYearsListView, mdlYears, expandModelYearsButton, mdlYearsBoxView);
				} else {
					IsBusy = true;
					mc.CommonGetRequest (Utilities.getAllModelYears(), this, Defines.GetMdlYearsRequestServerHit);
				}
			}
        }

        void expandModel(object sender, EventArgs e)
        {
			// Selections in req are strings; a model-year string shorter than 4 characters counts
			// as nothing chosen. Later lists check earlier ones the same way: carlines need at
			// least 3 characters and trims at least 2.
			if (req.mdlyears.Length < 4) {
				DisplayAlert("Alert", "Please select model year(s).", "Ok");
				return;
			}

			if (carlinesListView.HeightRequest > 30) {
				Utilities.CollapseListView(carlinesListView, expandModelButton, modelBoxView);
			} else {
    			if (carlines.Count > 0) {
    				Utilities.ExpandListView(carlinesListView, carlines, expandModelButton, modelBoxView);
    			} else {
    				IsBusy = true;
    				// The selected years string is appended directly to the carline request path.
    				mc.CommonGetRequest(Utilities.getAllCarlines() + req.mdlyears, this, Defines.GetCarlinesRequestServerHit);
    			}
			}
        }

        void expandTrim(object sender, EventArgs e)
        {
			if ((req.mdlyears.Length < 4) || (req.carlines.Length < 3)) {
				DisplayAlert("Alert", "Please select model year(s) and model(s).", "Ok");
				return;
			}

			if (trimListView.HeightRequest > 30) {
				Utilities.CollapseListView(trimListView, expandTrimButton, trimBoxView);
			} else {
				if (trims.Count > 0) {
					Utilities.ExpandListView(trimListView, trims, expandTrimButton, trimBoxView);
				} else {
					IsBusy = true;
                    // Trims go through PopulateTrimFilters with years and carlines; the colour,
                    // package and accessory lists below use PopulateOtherFilters and add the trims
                    // as well.
                    mc.PopulateTrimFilters(req.mdlyears, req.carlines, this, Defines.GetTrimsRequestServerHit, Utilities.getAllTrims());
				}
			}
		}

        void expandExteriorColor(object sender, EventArgs e)
        {
			if ((req.mdlyears.Length < 4) || (req.carlines.Length < 3) || (req.trims.Length < 2)) {
				DisplayAlert("Alert", "Please select model year(s), model(s) and trim(s).", "Ok");
				return;
			}
            if (extColorsListView.HeightRequest > 30) {
				Utilities.CollapseListView(extColorsListView, expandExteriorColorButton, extColorBoxView);
			} else {
				if (extColors.Count > 0) {
					Utilities.ExpandListView(extColorsListView, extColors, expandExteriorColorButton, extColorBoxView);
				} else {
					IsBusy = true;
                    mc.PopulateOtherFilters(req.mdlyears, req.carlines, req.trims, this, 
                        Defines.GetExtColorsRequestServerHit, Utilities.getAllExtColors());
				}
			}
        }

        void expandInteriorColor(object sender, EventArgs e)
        {
			if ((req.mdlyears.Length < 4) || (req.carlines.Length < 3) || (req.trims.Length < 2)) {
				DisplayAlert("Alert", "Please select model year(s), model(s) and trim(s).", "Ok");
				return;
			}

			if (intColorsListView.HeightRequest > 30) {
				Utilities.CollapseListView(intColorsListView, expandInteriorColorButton, intColorBoxView);
			} else {
				if (intColors.Count > 0) {
					Utilities.ExpandListView(intColorsListView, intColors, expandInteriorColorButton, intColorBoxView);
				} else {
					IsBusy = true;
                    mc.PopulateOtherFilters(req.mdlyears, req.carlines, req.trims, this, 
                        Defines.GetIntColorsRequestServerHit, Utilities.getAllIntColors());
				}
			}
			
        }

        void expandPackage(object sender, EventArgs e)
        {
			if ((req.mdlyears.Length < 4) || (req.carlines.Length < 3) || (req.trims.Length < 2)) {
				DisplayAlert("Alert", "Please select model year(s), model(s) and trim(s).", "Ok");
				return;
			}

			if (packageListView.HeightRequest > 30) {
				Utilities.CollapseListView(packageListView, expandPackageButton, packageBoxView);
			} else {
				if (packages.Count > 0) {
					Utilities.ExpandListView(packageListView, packages, expandPackageButton, packageBoxView);
				} else {
					IsBusy = true;
                    mc.PopulateOtherFilters(req.mdlyears, req.carlines, req.trims, this, 
                        Defines.GetPackagesRequestServerHit, Utilities.getAllPackages());
				}
			}
		}

		void expandAccessories(object sender, EventArgs e)
		{
			if ((req.mdlyears.Length < 4) || (req.carlines.Length < 3) || (req.trims.Length < 2)) {
				DisplayAlert("Alert", "Please select model year(s), model(s) and trim(s).", "Ok");
				return;
			}

			if (accessoryListView.HeightRequest > 30) {
				Utilities.CollapseListView(accessoryListView, expandAccessoriesButton, accessoryBoxView);
			} else {
				if (accessories.Count > 0) {
					Utilities.ExpandListView(accessoryListView, accessories, expandAccessoriesButton, accessoryBoxView);
				} else {
					IsBusy = true;
					mc.PopulateOtherFilters(req.mdlyears, req.carlines, req.trims, this, Defines.GetAccessoriesRequestServerHit, Utilities.getAllAccessories());
				}
			}
		}

        void expandStatus(object sender, EventArgs e)
        {
            if (statusListView.HeightRequest > 30) {
				Utilities.CollapseListView(statusListView, expandStatusButton, statusBoxView);
			} else {
				if (statuses.Count > 0) {
					Utilities.ExpandListView(statusListView, statuses, expandStatusButton, statusBoxView);
				} else {
					IsBusy = true;
					mc.CommonGetRequest(Utilities.getAllStatus(), this, Defines.GetStatusRequestServerHit);
				}
			}
        }

		/// <summary>
		/// isNewFilterSaved is static; when it is true, the saved searches are reloaded once, and
		/// the flag is cleared first so later appearances skip the reload.
		/// </summary>
		void pageAppear(object sender, EventArgs e){
			Console.WriteLine ("pageAppear called");
			if (isNewFilterSaved) {
				isNewFilterSaved = false;
				IsBusy = true;
				mc.CommonGetRequest(Utilities.getSavedSearches()+userId, this, Defines.GetSavedSearchesRequestServerHit);
			}
		}

		/// <summary>
		/// Unticks and re-expands the model-year list, collapses every other list, and clears the
		/// request selections; the saved-search list is left as it is.
		/// </summary>
		public void ResetClicked(object sender, EventArgs e)
		{
			mdlYearsListView.ItemsSource = "";
			foreach (Filter filter in mdlYears) {
				filter.RowCheck = false;
				filter.Color = "White";
			}
			Utilities.ExpandListView(mdlYearsListView, mdlYears, expandModelYearsButton, mdlYearsBoxView);

			Utilities.CollapseListView(trimListView, expandTrimButton, trimBoxView);
			Utilities.CollapseListView(extColorsListView, expandExteriorColorButton, extColorBoxView);
			Utilities.CollapseListView(intColorsListView, expandInteriorColorButton, intColorBoxView);
			Utilities.CollapseListView(packageListView, expandPackageButton, packageBoxView);
			Utilities.CollapseListView(accessoryListView, expandAccessoriesButton, accessoryBoxView);
			Utilities.CollapseListView(carlinesListView, expandModelButton, modelBoxView);   
            Utilities.CollapseListView(statusListView, expandStatusButton, statusBoxView);

			req.mdlyears = "";
			req.carlines = "";
			req.trims = "";
			req.extcolors = "";
			req.intcolors = "";
			req.packages = "";
			// The statuses string goes back to its starting value and the collection is emptied,
			// so the next expandStatus fetches the statuses again.
			req.statuses = "YNNNN";
            statuses = new ObservableCollection<Filter>();
		}

        void SettingsClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Settings());
        }

		/// <summary>
		/// Only a list with more than one entry gets the ALL row at index 0; with zero or one entry
		/// nothing is inserted. For example, three trims become four rows with ALL TRIMS first, and
		/// SelectAllChecked finds that row by its Id "ALL".
		/// </summary>
		private void AddSelectAll(ObservableCollection<Filter> filters, string fName) {
			// if the filter count is gt 1 (returns Filter object), add a select all at position 0
			if (filters.Count > 1) {
				Filter filter = new Filter ();
				filter.Id = "ALL";
				filter.Name = fName;
				filter.RowCheck = false;
				filter.Color = "White";
				filters.Insert(0, filter);
			}
		}

		/// <summary>
		/// checkBox.BindingContext is the row's Filter through the template's "." binding. Ticking
		/// or unticking the ALL row sets every row, ALL included, to the same state. Unticking any
		/// other row clears the ALL row at index 0; ticking one leaves ALL unchanged.
		/// </summary>
		private void SelectAllChecked(CheckBox checkBox, ListView lv, ObservableCollection<Filter> filters){
			SetBoxBackgroundColor (checkBox);
			// 'select all' check box applies to ALL filters only
			if ((checkBox.BindingContext as Filter).Id.Equals("ALL")) {
				if (checkBox.IsChecked) {
					// ItemsSource is cleared and assigned again around the row changes, so the
					// list rebuilds its cells from the new values.
					lv.ItemsSource = "";
					foreach (Filter filter in filters) {
						filter.RowCheck = true;
						filter.Color = "Black";
					}
					lv.ItemsSource = filters;
				} else {
					lv.ItemsSource = "";
					foreach (Filter filter in filters) {
						filter.RowCheck = false;
						filter.Color = "WHITE";
					}
					lv.ItemsSource = filters;
				}

			} else {
				// Only an untick matters here: afterwards not every row is ticked, so ALL must not
				// stay ticked.
				if (!checkBox.IsChecked) {
					lv.ItemsSource = "";
					if (filters[0].Id.Equals("ALL")) {
						filters[0].RowCheck = false;
						filters[0].Color = "WHITE";
					}
					lv.ItemsSource = filters;
				}
			}
		}

        private void displaySpecificAlert(String mdlYrs, String mdls, String trims) {
        }

	}
}
