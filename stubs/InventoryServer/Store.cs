// Stand-in for the inventory web service: the data it answers from (loaded from Data/) and what the
// app changes while it runs (sessions, favourite dealers, saved searches, EDW records).
using System.Security.Cryptography;
using System.Text.Json;

namespace InventoryServer
{
    public record User(string Id, string Password, string Type, string Region, string District, string Dealer, bool Manager);
    public record District(string Code, string Name);
    public record Region(string Code, string Name, List<District> Districts);
    public record Dealer(string Code, string Name, string Street, string City, string State, string Zip, string Phone,
        string Region, string District);
    public record Trim(string Code, string Name, string MdlCd, string DriveCd, string Engine, string Transmission,
        string Material, int CityMpg, int HwyMpg);
    /// <summary>
    /// The standard feature lists are shared by every vehicle of the carline.
    /// </summary>
    public record Carline(string Code, string Name, int DestFee, List<Trim> Trims, List<string> Safety,
        List<string> Interior, List<string> Exterior, List<string> Mechanical);
    public record Named(string Code, string Name);
    /// <summary>
    /// A package or an accessory with its price.
    /// </summary>
    public record Item(string Code, string Name, int Msrp);
    public record StickerTexts(string Assurance, string MsrpDisclaimer, string GeneralDisclaimer, List<string> EpaTexts,
        List<string> Warranties, int MilesPerYear, double FuelPrice);
    /// <summary>
    /// Base is the price without packages, accessories and destination fee. Eta is null when none is
    /// known; Invoice is null when there is none. A vehicle not yet built may have no VIN; NoSticker marks one whose
    /// window sticker the service does not have.
    /// </summary>
    public record Vehicle(string Vin, string Dealer, string Year, string Carline, string Trim, string Ext, string Int,
        string Status, int Days, string Eta, List<string> Packages, List<string> Accessories, int Base, int? Invoice,
        bool NoPhoto, bool NoSticker);
    public record Catalog(List<Carline> Carlines, List<Named> ExtColors, List<Named> IntColors, List<Item> Packages,
        List<Item> Accessories, StickerTexts Texts, List<Vehicle> Vehicles);
    public record VersionInfo(string AndroidVersion, string IosVersion, string ForceUpdateA, string ForceUpdateI);
    /// <summary>
    /// The filter of a search, each list '!'-separated as the app sends it. Statuses holds five Y/N
    /// flags in the order of Store.StatusCategories.
    /// </summary>
    public record Search(string DlrCodes, string MdlYears, string Carlines, string Trims, string ExtColors,
        string IntColors, string Packages, string Statuses);
    public record SavedSearch(string Name, Search Filter);

    public class Store
    {
        public const string SessionCookie = "PD-H-SESSION-ID";
        public static readonly string[] StatusCategories =
            { "DEALER INVENTORY", "PORT", "TRANSIT", "FACTORY", "CATEGORY 5" };
        static readonly string[][] StatusTexts =
        {
            new[] { "Dealer Inventory", "Dealer - Arrived" },
            new[] { "Port - Released", "Port - Processing complete", "At Port" },
            new[] { "En Route", "On Water" },
            new[] { "At Plant" },
            new[] { "Category 5" },
        };

        public List<User> Users { get; private set; }
        public List<Region> Regions { get; private set; }
        public List<Dealer> Dealers { get; private set; }
        public Catalog Catalog { get; private set; }
        public VersionInfo Version { get; private set; }
        public string LatestAndroidVersion { get; set; }
        public string ForceUpdateA { get; set; }
        /// <summary>
        /// Every sendToEDW received: the userId of the query and the raw JSON body.
        /// </summary>
        public List<(string UserId, string Body)> EdwRecords { get; } = new List<(string UserId, string Body)>();

        /// <summary>
        /// The path of every request received, oldest first.
        /// </summary>
        public List<string> RequestPaths { get; } = new List<string>();

        readonly object gate = new object();
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        readonly Dictionary<string, List<string>> favorites = new Dictionary<string, List<string>>();
        readonly Dictionary<string, List<SavedSearch>> savedSearches = new Dictionary<string, List<SavedSearch>>();

        public static Store Load(string folder)
        {
            var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            T Read<T>(string file) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(folder, file)), options);
            var store = new Store
            {
                Users = Read<List<User>>("users.json"),
                Regions = Read<List<Region>>("regions.json"),
                Dealers = Read<List<Dealer>>("dealers.json"),
                Catalog = Read<Catalog>("vehicles.json"),
                Version = Read<VersionInfo>("version.json"),
            };
            store.LatestAndroidVersion = store.Version.AndroidVersion;
            store.ForceUpdateA = store.Version.ForceUpdateA;
            return store;
        }

        public User FindUser(string id) => Users.FirstOrDefault(u => u.Id == id);
        public Dealer FindDealer(string code) => Dealers.FirstOrDefault(d => d.Code == code);
        public Carline CarlineOf(Vehicle v) => Catalog.Carlines.First(c => c.Code == v.Carline);
        public Trim TrimOf(Vehicle v) => CarlineOf(v).Trims.First(t => t.Code == v.Trim);
        public Item PackageOf(string code) => Catalog.Packages.First(p => p.Code == code);
        public Item AccessoryOf(string code) => Catalog.Accessories.First(a => a.Code == code);
        public string ExtColorName(Vehicle v) => Catalog.ExtColors.First(c => c.Code == v.Ext).Name;
        public string IntColorName(Vehicle v) => Catalog.IntColors.First(c => c.Code == v.Int).Name;

        /// <summary>
        /// The price on the sticker: base, packages, accessories and destination fee.
        /// </summary>
        public int Msrp(Vehicle v) => v.Base + v.Packages.Sum(p => PackageOf(p).Msrp)
            + v.Accessories.Sum(a => AccessoryOf(a).Msrp) + CarlineOf(v).DestFee;

        /// <summary>
        /// Index into StatusCategories of the vehicle's status text.
        /// </summary>
        public static int StatusCategory(Vehicle v) => Array.FindIndex(StatusTexts, texts => texts.Contains(v.Status));

        /// <summary>
        /// Splits a '!'-separated list, trimming each code and dropping empty ones.
        /// </summary>
        public static List<string> Codes(string list) =>
            (list ?? "").Split('!').Select(c => c.Trim()).Where(c => c.Length > 0).ToList();

        /// <summary>
        /// Vehicles of the given years, carlines and trims; null lists are not applied.
        /// </summary>
        public IEnumerable<Vehicle> VehiclesOf(string mdlYears, string carlines = null, string trims = null) =>
            Catalog.Vehicles.Where(v => Codes(mdlYears).Contains(v.Year)
                && (carlines == null || Codes(carlines).Contains(v.Carline))
                && (trims == null || Codes(trims).Contains(v.Trim)));

        /// <summary>
        /// Dealer, year, carline, trim and status must match; colours and packages only when their
        /// list is not empty, where packages holds package and accessory codes alike.
        /// </summary>
        public List<Vehicle> Find(Search s)
        {
            var dealers = Codes(s.DlrCodes);
            var ext = Codes(s.ExtColors);
            var interior = Codes(s.IntColors);
            var options = Codes(s.Packages);
            var flags = s.Statuses ?? "";
            return VehiclesOf(s.MdlYears, s.Carlines, s.Trims)
                .Where(v => dealers.Contains(v.Dealer)
                    && (ext.Count == 0 || ext.Contains(v.Ext))
                    && (interior.Count == 0 || interior.Contains(v.Int))
                    && (options.Count == 0 || v.Packages.Concat(v.Accessories).Any(options.Contains))
                    && StatusCategory(v) is int i && i >= 0 && i < flags.Length && flags[i] == 'Y')
                .ToList();
        }

        /// <summary>
        /// Returns a new session id, or null when the user is unknown or the password wrong.
        /// </summary>
        public string Login(string userId, string password)
        {
            var user = FindUser(userId);
            if (user == null || user.Password != password)
            {
                return null;
            }
            var id = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            lock (gate)
            {
                sessions[id] = user.Id;
            }
            return id;
        }

        public User SessionUser(string sessionId)
        {
            lock (gate)
            {
                return sessionId != null && sessions.TryGetValue(sessionId, out var id) ? FindUser(id) : null;
            }
        }

        public List<Dealer> Favorites(string userId)
        {
            lock (gate)
            {
                return favorites.TryGetValue(userId, out var codes) ? codes.Select(FindDealer).ToList() : new List<Dealer>();
            }
        }

        /// <summary>
        /// Adds or removes a favourite dealer; false when the dealer code is unknown.
        /// </summary>
        public bool SetFavorite(string userId, string dealerCode, bool favorite)
        {
            if (FindDealer(dealerCode) == null)
            {
                return false;
            }
            lock (gate)
            {
                if (!favorites.TryGetValue(userId, out var codes))
                {
                    favorites[userId] = codes = new List<string>();
                }
                codes.Remove(dealerCode);
                if (favorite)
                {
                    codes.Add(dealerCode);
                }
            }
            return true;
        }

        public List<SavedSearch> SavedSearches(string userId)
        {
            lock (gate)
            {
                return savedSearches.TryGetValue(userId, out var list) ? list.ToList() : new List<SavedSearch>();
            }
        }

        public SavedSearch FindSearch(string userId, string name) =>
            SavedSearches(userId).FirstOrDefault(s => s.Name == name);

        /// <summary>
        /// False when the user already has a search of that name.
        /// </summary>
        public bool SaveSearch(string userId, SavedSearch search)
        {
            lock (gate)
            {
                if (!savedSearches.TryGetValue(userId, out var list))
                {
                    savedSearches[userId] = list = new List<SavedSearch>();
                }
                if (list.Any(s => s.Name == search.Name))
                {
                    return false;
                }
                list.Add(search);
                return true;
            }
        }

        public bool DeleteSearch(string userId, string name)
        {
            lock (gate)
            {
                return savedSearches.TryGetValue(userId, out var list) && list.RemoveAll(s => s.Name == name) > 0;
            }
        }

        public void AddEdwRecord(string userId, string body)
        {
            lock (gate)
            {
                EdwRecords.Add((userId, body));
            }
        }
    }
}
