// Stand-in for the inventory web service and its login form, for running and testing the app without
// the real servers. It answers the paths the app builds (.../pkmslogin.form, .../InventoryTracker/api/*,
// .../webservices/mx/*) for every environment, computing each answer from the files in Data/ and from
// what the app saved while it runs. It listens on 127.0.0.1 only (default http://127.0.0.1:5080).
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;

namespace InventoryServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server.Create(args).Run();
        }
    }

    public static class Server
    {
        /// <summary>
        /// Builds the app with every path mapped; the caller starts it. Ordinary ASP.NET
        /// configuration: --urls (127.0.0.1 only), --LatestAndroidVersion, --ForceUpdateA.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
            if (urls.Split(';').Any(u => new Uri(u).Host != "127.0.0.1"))
            {
                throw new ArgumentException("The server stand-in listens on 127.0.0.1 only: " + urls);
            }
            builder.WebHost.UseUrls(urls);
            var store = Store.Load(Path.Combine(Path.GetDirectoryName(typeof(Store).Assembly.Location), "Data"));
            store.LatestAndroidVersion = builder.Configuration["LatestAndroidVersion"] ?? store.LatestAndroidVersion;
            store.ForceUpdateA = builder.Configuration["ForceUpdateA"] ?? store.ForceUpdateA;
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            app.Map("{**path}", (HttpContext http, Store store) => Handle(http, store));
            return app;
        }

        public static Store StoreOf(WebApplication app) => app.Services.GetRequiredService<Store>();

        /// <summary>
        /// Paths are matched by their end, whatever comes before.
        /// </summary>
        static async Task<IResult> Handle(HttpContext http, Store store)
        {
            lock (store.RequestPaths)
            {
                store.RequestPaths.Add(http.Request.Path.Value);
            }
            var parts = (http.Request.Path.Value ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
            int n = parts.Length;
            bool post = HttpMethods.IsPost(http.Request.Method);
            if (n > 0 && parts[n - 1] == "pkmslogin.form")
            {
                return post ? await Login(http, store) : NotFound();
            }
            string service = n < 3 ? null
                : parts[n - 3] == "InventoryTracker" && parts[n - 2] == "api" ? "api/" + parts[n - 1]
                : parts[n - 3] == "webservices" && parts[n - 2] == "mx" ? "mx/" + parts[n - 1]
                : null;
            if (service == null)
            {
                return NotFound();
            }
            if (service == "api/getLatestVersion" && !post)
            {
                return Xml(new XElement("version", E("andoidVersion", store.LatestAndroidVersion),
                    E("iosVersion", store.Version.IosVersion), E("forceUpdateA", store.ForceUpdateA),
                    E("forceUpdateI", store.Version.ForceUpdateI)));
            }
            if (store.SessionUser(http.Request.Cookies[Store.SessionCookie]) == null)
            {
                return Results.Text("Not logged in", "text/plain", Encoding.UTF8, 401);
            }
            var query = http.Request.Query;
            string Q(string key) => query[key].ToString();
            return (service, post) switch
            {
                ("api/getUserType", false) => UserType(store.FindUser(Q("userId"))),
                ("api/getRegions", false) => Xml(new XElement("response",
                    store.Regions.Select(r => new XElement("regionList", E("code", r.Code), E("name", r.Name))))),
                ("api/getDistricts", false) => Xml(new XElement("response",
                    store.Regions.Where(r => r.Code == Q("regionCd")).SelectMany(r => r.Districts)
                        .Select(d => new XElement("districtList", E("code", d.Code), E("name", d.Name))))),
                ("mx/dealerLocateByZip", false) => DealerList(DealersByZip(store, Q("zipCode"))),
                ("mx/dealerLocateByName", false) => DealerList(store.Dealers
                    .Where(d => d.Name.Contains(Q("dealerName"), StringComparison.OrdinalIgnoreCase))),
                ("api/dealerLocateByRegion", false) => DealerList(store.Dealers
                    .Where(d => d.Region == Q("regionCd") && (Q("districtCd") == "" || d.District == Q("districtCd")))),
                ("api/getFavoriteDealers", false) => DealerList(store.Favorites(Q("userId"))),
                ("api/markFavorite", false) => StatusOk(store.SetFavorite(Q("userId"), Q("dealerCode"), true)),
                ("api/removeFavDealer", false) => StatusOk(store.SetFavorite(Q("userId"), Q("dealerCode"), false)),
                ("api/getAllModelYears", false) => Values(store.Catalog.Vehicles.Select(v => (v.Year, v.Year))),
                ("api/getAllCarlines", false) => Values(store.VehiclesOf(Q("mdlYrs"))
                    .Select(store.CarlineOf).Select(c => (c.Code, c.Name))),
                ("api/getAllTrims", false) => Values(store.VehiclesOf(Q("mdlYrs"), Q("carlines"))
                    .Select(store.TrimOf).Select(t => (t.Code, t.Name))),
                ("api/getAllExtColors", false) => Values(Filtered(store, Q)
                    .Select(v => (v.Ext, store.ExtColorName(v)))),
                ("api/getAllIntColors", false) => Values(Filtered(store, Q)
                    .Select(v => (v.Int, store.IntColorName(v)))),
                ("api/getAllPackages", false) => Values(Filtered(store, Q)
                    .SelectMany(v => v.Packages).Select(store.PackageOf).Select(p => (p.Code, p.Name))),
                ("api/getAllAccessories", false) => Values(Filtered(store, Q)
                    .SelectMany(v => v.Accessories).Select(store.AccessoryOf).Select(a => (a.Code, a.Name))),
                ("api/getAllStatus", false) => Values(Store.StatusCategories.Select(s => (s, s)), false),
                ("api/getResults", true) => await WithXml(http,
                    request => Vehicles(store, store.Find(SearchOf(request, V(request, "dlrCodes"))))),
                ("api/saveSearch", true) => await WithXml(http, request => SaveSearch(store, request)),
                ("api/getSavedSearches", false) => Values(store.SavedSearches(Q("userId"))
                    .Select(s => (s.Name, s.Name)), false),
                ("api/getSavedFilterResult", false) => store.FindSearch(Q("userId"), Q("filterName")) is SavedSearch s
                    ? Vehicles(store, store.Find(s.Filter with { DlrCodes = Q("dlrCodes") }))
                    : NotFound(),
                ("api/getSearchValues", false) => store.FindSearch(Q("userId"), Q("filterName")) is SavedSearch s
                    ? Xml(new XElement("request", E("mdlyears", s.Filter.MdlYears), E("carlines", s.Filter.Carlines),
                        E("trims", s.Filter.Trims), E("extcolors", s.Filter.ExtColors), E("intcolors", s.Filter.IntColors),
                        E("packages", s.Filter.Packages), E("statuses", s.Filter.Statuses)))
                    : NotFound(),
                ("api/deleteSavedSearch", false) => StatusOk(store.DeleteSearch(Q("userId"), Q("filterName"))),
                ("api/sendToEDW", true) => await Edw(http, store, Q("userId")),
                ("mx/windowSticker", false) => store.Catalog.Vehicles
                    .FirstOrDefault(v => v.Vin == Q("vin") && v.Dealer == Q("dealerCode") && !v.NoSticker) is Vehicle vehicle
                    ? Xml(new XElement("response", new XAttribute("status", "ok"), Sticker(store, vehicle)))
                    : Xml(new XElement("response", new XAttribute("status", "fail"),
                        new XElement("errors", E("error", "VIN not found")))),
                _ => NotFound(),
            };
        }

        static async Task<IResult> Login(HttpContext http, Store store)
        {
            var form = http.Request.HasFormContentType ? await http.Request.ReadFormAsync() : null;
            var sessionId = form == null ? null : store.Login(form["username"], form["password"]);
            if (sessionId == null)
            {
                return Results.Text("Login failed", "text/plain", Encoding.UTF8, 401);
            }
            http.Response.Headers.Append("Set-Cookie", $"{Store.SessionCookie}={sessionId}; Path=/");
            return Results.Text("<html><body>Login successful</body></html>", "text/html", Encoding.UTF8);
        }

        static IResult UserType(User u) => u == null ? NotFound()
            : Xml(new XElement("user", E("userType", u.Type), E("rgnCd", u.Region ?? "NA"), E("distCd", u.District ?? "NA"),
                E("dlrCd", u.Dealer ?? "NA"), E("manager", u.Manager ? "1" : "0")));

        /// <summary>
        /// Dealers of that zip code, or else of the same first three digits.
        /// </summary>
        static IEnumerable<Dealer> DealersByZip(Store store, string zip)
        {
            var exact = store.Dealers.Where(d => d.Zip == zip).ToList();
            return exact.Count > 0 || zip.Length < 3 ? exact : store.Dealers.Where(d => d.Zip.StartsWith(zip[..3])).ToList();
        }

        /// <summary>
        /// Vehicles matching the query's mdlYrs, carlines and trims.
        /// </summary>
        static IEnumerable<Vehicle> Filtered(Store store, Func<string, string> q) =>
            store.VehiclesOf(q("mdlYrs"), q("carlines"), q("trims"));

        static Search SearchOf(XElement request, string dlrCodes) => new Search(dlrCodes, V(request, "mdlyears"),
            V(request, "carlines"), V(request, "trims"), V(request, "extcolors"), V(request, "intcolors"), V(request, "packages"),
            V(request, "statuses"));

        static IResult SaveSearch(Store store, XElement request)
        {
            var userId = V(request, "userid");
            var name = V(request, "name");
            if (userId == "" || name == "")
            {
                return BadRequest();
            }
            return store.SaveSearch(userId, new SavedSearch(name, SearchOf(request, null))) ? StatusOk(true)
                : Results.Text("Search name already used", "text/plain", Encoding.UTF8, 409);
        }

        static async Task<IResult> Edw(HttpContext http, Store store, string userId)
        {
            var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
            try
            {
                using var json = JsonDocument.Parse(body);
                if (json.RootElement.ValueKind != JsonValueKind.Object || !json.RootElement.TryGetProperty("userId", out _))
                {
                    return BadRequest();
                }
            }
            catch (JsonException)
            {
                return BadRequest();
            }
            store.AddEdwRecord(userId, body);
            return StatusOk(true);
        }

        static IResult Vehicles(Store store, List<Vehicle> vehicles) => Xml(new XElement("response", vehicles.Select(v =>
        {
            var dealer = store.FindDealer(v.Dealer);
            var trim = store.TrimOf(v);
            int category = Store.StatusCategory(v);
            return new XElement("vehicles", E("dlrstate", dealer.State), E("carline", v.Carline),
                E("carlineName", store.CarlineOf(v).Name), E("dlrname", dealer.Name), E("extcolor", store.ExtColorName(v)),
                E("dlrcode", v.Dealer), E("mdlyear", v.Year), E("status", v.Status), E("invoice", v.Invoice),
                E("dayinstock", v.Days), E("mdlCd", trim.MdlCd), E("dlrcity", dealer.City), E("msrp", store.Msrp(v)),
                E("destFee", store.CarlineOf(v).DestFee), E("vin", v.Vin), E("intcolor", store.IntColorName(v)),
                E("trim", v.Trim), E("trimName", trim.Name),
                E("image", v.NoPhoto ? "" : $"images/{v.Year}/{v.Trim}-{v.Ext}-ext.png"), E("color", ""),
                E("intImage", v.NoPhoto ? "" : $"images/{v.Year}/{v.Trim}-{v.Int}-int.png"),
                E("wsAvailable", category == 0 || category == 1), E("showInv", v.Invoice != null),
                E("showETA", v.Eta != null), E("eta", v.Eta ?? "0001-01-01"), E("driveCd", trim.DriveCd));
        })));

        /// <summary>
        /// The window sticker of a vehicle; packages and options are left out when it has none, and their formatted
        /// prices have thousands separators.
        /// </summary>
        static XElement Sticker(Store store, Vehicle v)
        {
            var carline = store.CarlineOf(v);
            var trim = store.TrimOf(v);
            var dealer = store.FindDealer(v.Dealer);
            var texts = store.Catalog.Texts;
            // Combined figure weighted 55 % city, 45 % highway.
            double combinedMpg = 1 / (0.55 / trim.CityMpg + 0.45 / trim.HwyMpg);
            int fuelCost = (int)Math.Round(texts.MilesPerYear / combinedMpg * texts.FuelPrice / 50) * 50;
            var vehicle = new XElement("vehicle", E("year", v.Year), E("modelTrimName", carline.Name + " " + trim.Name),
                E("trim", trim.Name), E("exteriorColor", store.ExtColorName(v)), E("interiorColor", store.IntColorName(v)),
                E("interiorMaterial", trim.Material), E("transmission", trim.Transmission), E("engine", trim.Engine),
                E("VIN", v.Vin), E("msrp", store.Msrp(v)), E("msrpDisclaimer", texts.MsrpDisclaimer),
                E("generalDisclaimer", texts.GeneralDisclaimer));
            if (v.Packages.Count > 0)
            {
                vehicle.Add(new XElement("packages", v.Packages.Select(store.PackageOf)
                    .Select(p => new XElement("package", E("description", p.Name), E("formatted-msrp", p.Msrp.ToString("N0", CultureInfo.InvariantCulture))))));
            }
            if (v.Accessories.Count > 0)
            {
                vehicle.Add(new XElement("options", v.Accessories.Select(store.AccessoryOf)
                    .Select(a => new XElement("option", E("description", a.Name), E("formattedMsrp", a.Msrp.ToString("N0", CultureInfo.InvariantCulture)),
                        E("idCode", a.Code), E("msrp", a.Msrp), E("isPackage", false), E("optionTypeCode", "ACC")))));
            }
            return new XElement("windowSticker",
                E("heading", $"{v.Year} {carline.Name} {trim.Name}"),
                E("assurance", texts.Assurance),
                vehicle,
                new XElement("dealer", E("dealerId", dealer.Code), E("name", dealer.Name),
                    new XElement("address", E("street1", dealer.Street), E("street2", ""), E("city", dealer.City),
                        E("state", dealer.State), E("zipcode", dealer.Zip), E("phone", dealer.Phone))),
                new XElement("fuelInformation",
                    new XElement("epaTexts", texts.EpaTexts.Select(t => E("epaText", t))),
                    new XElement("cityMPG", E("epaText", trim.CityMpg)),
                    new XElement("highwayMPG", E("epaText", trim.HwyMpg)),
                    new XElement("estimatedAnnualFuelCost", E("epaText", fuelCost))),
                new XElement("standardFeatures",
                    new XElement("safetyAndSecurityFeatures", carline.Safety.Select(f => E("safetyAndSecurityFeature", f))),
                    new XElement("interiorFeatures", carline.Interior.Select(f => E("interiorFeature", f))),
                    new XElement("exteriorFeatures", carline.Exterior.Select(f => E("exteriorFeature", f))),
                    new XElement("engineAndMechanicalFeatures",
                        carline.Mechanical.Select(f => E("engineAndMechanicalFeature", f)))),
                new XElement("warranties", texts.Warranties.Select(w => E("warranty", w))));
        }

        static async Task<IResult> WithXml(HttpContext http, Func<XElement, IResult> answer)
        {
            var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
            XElement root;
            try
            {
                root = XDocument.Parse(body).Root;
            }
            catch (XmlException)
            {
                return BadRequest();
            }
            return answer(root);
        }

        static string V(XElement parent, string name) => parent.Element(name)?.Value ?? "";

        static XElement E(string name, object value) => new XElement(name, value ?? "");

        /// <summary>
        /// A values list without repeats, sorted by code unless told to keep the given order.
        /// </summary>
        static IResult Values(IEnumerable<(string Code, string Name)> values, bool sort = true) =>
            Xml(new XElement("response",
                (sort ? values.Distinct().OrderBy(v => v.Code, StringComparer.Ordinal) : values.Distinct())
                    .Select(v => new XElement("values", E("code", v.Code), E("name", v.Name)))));

        static IResult DealerList(IEnumerable<Dealer> dealers) => Xml(new XElement("response",
            dealers.Select(d => new XElement("dealerList", E("code", d.Code), E("name", d.Name)))));

        static IResult StatusOk(bool found) =>
            found ? Xml(new XElement("response", E("status", "ok"))) : NotFound();

        static IResult Xml(XElement root, int status = 200) =>
            Results.Text(root.ToString(SaveOptions.DisableFormatting), "application/xml", Encoding.UTF8, status);

        static IResult NotFound() => Results.Text("Not found", "text/plain", Encoding.UTF8, 404);

        static IResult BadRequest() => Results.Text("Bad request", "text/plain", Encoding.UTF8, 400);
    }
}
