namespace DraroRen.Commons
{
    /// <summary>
    /// Request ids tell a page which request a callback answers; FilterPage shows them upper-cased in its error alert.
    /// </summary>
    public static class Defines
    {
        public const string LoginRequestServerHit = "Login";
        public const string GetUserTypeRequestServerHit = "Get User Type";
        public const string GetLatestVersionRequestServerHit = "Get Latest Version";
        public const string GetDealersRequestServerHit = "Get Dealers";
        public const string GetRegionsRequestServerHit = "Get Regions";
        public const string GetDistrictsRequestServerHit = "Get Districts";
        public const string GetFavoriteDealersRequestServerHit = "Get Favorite Dealers";
        public const string SaveFavoriteDealerRequestServerHit = "Save Favorite Dealer";
        public const string RemoveFavoriteDealerRequestServerHit = "Remove Favorite Dealer";
        public const string GetSavedSearchesRequestServerHit = "Get Saved Searches";
        public const string GetMdlYearsRequestServerHit = "Get Model Years";
        public const string GetCarlinesRequestServerHit = "Get Models";
        public const string GetTrimsRequestServerHit = "Get Trims";
        public const string GetExtColorsRequestServerHit = "Get Exterior Colors";
        public const string GetIntColorsRequestServerHit = "Get Interior Colors";
        public const string GetPackagesRequestServerHit = "Get Packages";
        public const string GetAccessoriesRequestServerHit = "Get Accessories";
        public const string GetStatusRequestServerHit = "Get Status";
        public const string GetResultListRequestServerHit = "Get Results";
        public const string GetSavedFilterResultServerHit = "Get Saved Search Results";
        public const string GetSearchEDWRequestServerHit = "Get Search Values";
        public const string SaveSearchRequestServerHit = "Save Search";
        public const string SaveSearchEDWRequestServerHit = "Save Search To EDW";
        public const string RemoveSearchRequestServerHit = "Remove Saved Search";
        public const string WindowStickerRequestServerHit = "Window Sticker";

        /// <summary>
        /// Keys of the dictionaries handed to the callbacks: the error message of a failed request, and the cookies that a
        /// response set.
        /// </summary>
        public const string KeyConnectionResponseMessage = "ResponseMessage";
        public const string KeyConnectionResponseCookies = "ResponseCookies";

        /// <summary>
        /// Text colours of a result's status: on the lot, on its way, anything else.
        /// </summary>
        public const string GreenColor = "#2E7D32";
        public const string RedColor = "#C62828";
        public const string YellowColor = "#F9A825";

        public const string GetDefaultImagePath = "https://portal.example/m176/AssetWeb/images/default-vehicle.png";
    }
}
