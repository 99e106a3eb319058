/*
 * Sits between the pages and NetworkCommunication, and one instance is shared by every caller.
 * Each request method builds a URL, and for POSTs a body, then goes through Send, which records
 * the caller's callbacks under the request id before handing the request to the network layer. The
 * network layer reports back through notifyHTTPResponse or notifyHTTPError. These look up the
 * callbacks by that same id and post the call to the main thread. The analytics methods bypass the
 * network layer and send Firebase events through DependencyService.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DraroRen.Commons;
using DraroRen.Model;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DraroRen.ConnectionManager
{
    /// <summary>
    /// The pages' one way to the server. Each request's answer goes back, on the main thread, to the page that made it.
    /// </summary>
    public class MainController : INetworkCommunicationListener
    {
        /// <summary>
        /// Created on the first GetInstance call and kept for the rest of the process.
        /// </summary>
        static MainController instance;
        /// <summary>
        /// One entry per request id, so a second request with an id already in flight sends both
        /// answers to whoever registered last. Entries stay after their answer arrives. Reads and
        /// writes are made under a lock on this dictionary.
        /// </summary>
        readonly Dictionary<string, IConnectionCallbacks> callbacks = new Dictionary<string, IConnectionCallbacks>();
        readonly NetworkCommunication network;

        /// <summary>
        /// Private, so GetInstance is the only way to get an instance; the network layer gets this
        /// object as its listener.
        /// </summary>
        MainController()
        {
            network = new NetworkCommunication(this);
        }

        public static MainController GetInstance()
        {
            if (instance == null)
            {
                instance = new MainController();
            }
            return instance;
        }

        /// <summary>
        /// Null becomes an empty string before escaping; for example "a b&amp;c" becomes
        /// "a%20b%26c".
        /// </summary>
        static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? "");
        }

        /// <summary>
        /// Serializes with the compile-time type T, so the element names follow T's XML attributes.
        /// </summary>
        static string ToXml<T>(T request)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, request);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The callbacks are stored before sending, so an answer can never arrive before its entry
        /// exists.
        /// </summary>
        void Send(string url, string contentType, string body, IConnectionCallbacks connectionCallbacks, string requestID)
        {
            lock (callbacks)
            {
                callbacks[requestID] = connectionCallbacks;
            }
            network.SendRequest(url, contentType, body, requestID);
        }

        /// <summary>
        /// Passing a null body is what makes the network layer use GET.
        /// </summary>
        public void CommonGetRequest(string url, IConnectionCallbacks connectionCallbacks, string requestID)
        {
            Send(url, null, null, connectionCallbacks, requestID);
        }

        /// <summary>
        /// A form POST whose user name and password are percent-escaped, so characters such as
        /// &amp; or = cannot split the fields.
        /// </summary>
        public void Login(string userName, string password, IConnectionCallbacks connectionCallbacks, string requestID)
        {
            Send(Utilities.getLoginURLAccordingToEnvironment(), "application/x-www-form-urlencoded",
                "username=" + Escape(userName) + "&password=" + Escape(password) + "&login-form-type=pwd", connectionCallbacks, requestID);
        }

        /// <summary>
        /// The query is appended directly, so url must already end in "?" or "&amp;". For example
        /// "…/trims?" with 2020 and X gives "…/trims?mdlYrs=2020&amp;carlines=X".
        /// </summary>
        public void PopulateTrimFilters(string mdlYears, string carlines, IConnectionCallbacks connectionCallbacks, string requestID, string url)
        {
            CommonGetRequest(url + "mdlYrs=" + Escape(mdlYears) + "&carlines=" + Escape(carlines), connectionCallbacks, requestID);
        }

        public void PopulateOtherFilters(string mdlYears, string carlines, string trims, IConnectionCallbacks connectionCallbacks, string requestID, string url)
        {
            CommonGetRequest(url + "mdlYrs=" + Escape(mdlYears) + "&carlines=" + Escape(carlines) + "&trims=" + Escape(trims), connectionCallbacks, requestID);
        }

        public void PopulateResultList(GetResultRequest request, IConnectionCallbacks connectionCallbacks, string requestID)
        {
            Send(Utilities.getResults(), "application/xml", ToXml(request), connectionCallbacks, requestID);
        }

        public void PopulateSavedFilterResult(string userId, string filterName, string dlrCodes, IConnectionCallbacks connectionCallbacks, string requestID)
        {
            CommonGetRequest(Utilities.getResultsFromSavedFilter() + "userId=" + Escape(userId) + "&filterName=" + Escape(filterName) + "&dlrCodes=" + Escape(dlrCodes), connectionCallbacks, requestID);
        }

        public void PopulateSavedFilterValues(string userId, string filterName, IConnectionCallbacks connectionCallbacks, string requestID)
        {
            CommonGetRequest(Utilities.getSearchValues() + "userId=" + Escape(userId) + "&filterName=" + Escape(filterName), connectionCallbacks, requestID);
        }

        public void SaveSearch(SaveFilterRequest request, IConnectionCallbacks connectionCallbacks, string requestID)
        {
            Send(Utilities.saveSearch(), "application/xml", ToXml(request), connectionCallbacks, requestID);
        }

        public void RemoveSavedSearch(string userId, string filterName, IConnectionCallbacks connectionCallbacks, string requestID)
        {
            CommonGetRequest(Utilities.deleteSaveSearch() + "userId=" + Escape(userId) + "&filterName=" + Escape(filterName), connectionCallbacks, requestID);
        }

        /// <summary>
        /// The escaped user id is appended straight onto the endpoint, and the request is sent as
        /// JSON rather than XML.
        /// </summary>
        public void SaveSearchToEDW(EDWRequest request, string userId, IConnectionCallbacks connectionCallbacks, string requestID)
        {
            Send(Utilities.sendToEDW() + Escape(userId), "application/json", JsonConvert.SerializeObject(request), connectionCallbacks, requestID);
        }

        /// <summary>
        /// Unlike the other builders, this one adds the "?" itself, so windowSticker() must return
        /// a bare endpoint.
        /// </summary>
        public void GetWindowSticker(string vin, string dealerCode, IConnectionCallbacks connectionCallbacks, string requestID)
        {
            CommonGetRequest(Utilities.windowSticker() + "?vin=" + Escape(vin) + "&dealerCode=" + Escape(dealerCode), connectionCallbacks, requestID);
        }

        /// <summary>
        /// Sends two events per search: one carrying the user and filter values, and a plain
        /// counter event.
        /// </summary>
        public void CaptureSearchAnalytics(GetResultRequest request, string userId, string userType, string regionCode)
        {
            var parameters = new Dictionary<string, object>
            {
                { "user_id", userId }, { "user_type", userType }, { "region", regionCode },
                { "model_years", request.mdlyears }, { "models", request.carlines }, { "trims", request.trims }
            };
            DependencyService.Get<IFirebaseAnalytics>().SendEvent(Utilities.getFirebaseSearchEventName(), parameters);
            DependencyService.Get<IFirebaseAnalytics>().SendEvent(Utilities.getTotalInventorySearchesName());
        }

        public void CaptureShareAnalytics(string userId)
        {
            DependencyService.Get<IFirebaseAnalytics>().SendEvent(Utilities.getFirebaseShareEventName(), "user_id", userId);
        }

        public void CapturePrintAnalytics(string userId)
        {
            DependencyService.Get<IFirebaseAnalytics>().SendEvent(Utilities.getFirebasePrintEventName(), "user_id", userId);
        }

        IConnectionCallbacks CallbacksFor(string requestID)
        {
            lock (callbacks)
            {
                callbacks.TryGetValue(requestID, out IConnectionCallbacks connectionCallbacks);
                return connectionCallbacks;
            }
        }

        /// <summary>
        /// The lookup runs on the calling thread, but the page's callback runs on the main thread,
        /// where it can update the UI.
        /// </summary>
        public void notifyHTTPResponse(object result, string RequestID)
        {
            IConnectionCallbacks connectionCallbacks = CallbacksFor(RequestID);
            Device.BeginInvokeOnMainThread(() => connectionCallbacks.ConnectionWasSuccessfulWithResult(result, RequestID));
        }

        public void notifyHTTPError(object result, string RequestID)
        {
            IConnectionCallbacks connectionCallbacks = CallbacksFor(RequestID);
            Device.BeginInvokeOnMainThread(() => connectionCallbacks.ConnectionFailedWithError(result, RequestID));
        }
    }
}
