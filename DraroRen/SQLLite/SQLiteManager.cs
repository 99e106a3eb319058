/*
 * Reads and writes string settings by key through one shared connection, each Save upserting a
 * single row so that a key holds at most one value. The first SharedInstance call builds the
 * instance, which opens or creates the database file and makes sure the table exists before any
 * Get or Save runs. Get gives null for a key never saved, and user preferences are the only entry
 * that can be deleted.
 */
using System;
using System.IO;
using DraroRen.Model;
using Newtonsoft.Json;
using SQLite;

namespace DraroRen.SQLLite
{
    /// <summary>
    /// The app's settings in one SQLite table of keys and values, in the app's data folder. The user's LoginModel is kept as
    /// JSON; the selected dealers as "code|name~code|name".
    /// </summary>
    public class SQLiteManager
    {
        class Preference
        {
            /// <summary>
            /// Key is the primary key, so InsertOrReplace overwrites the earlier row for the same
            /// key instead of adding a second one.
            /// </summary>
            [PrimaryKey]
            public string Key { get; set; }
            public string Value { get; set; }
        }

        const string EnvironmentKey = "Environment";
        const string UserPreferencesKey = "UserPreferences";
        const string SelectedDealersKey = "SelectedDealers";
        const string TokenNameHeaderKey = "TokenNameHeader";
        const string IVNameHeaderKey = "IVNameHeader";

        static SQLiteManager sharedInstance;
        readonly SQLiteConnection connection;

        SQLiteManager()
        {
            // SpecialFolderOption.Create makes the folder if it is missing, so the database file
            // can be opened there on first run.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            connection = new SQLiteConnection(Path.Combine(folder, "DraroRen.db3"));
            // CreateTable leaves existing rows in place, so saved settings survive restarts.
            connection.CreateTable<Preference>();
        }

        public static SQLiteManager SharedInstance()
        {
            if (sharedInstance == null)
            {
                sharedInstance = new SQLiteManager();
            }
            return sharedInstance;
        }

        string Get(string key)
        {
            // Find by primary key returns null when no row exists, and ?. turns that into a null
            // value.
            return connection.Find<Preference>(key)?.Value;
        }

        void Save(string key, string value)
        {
            connection.InsertOrReplace(new Preference { Key = key, Value = value });
        }

        public string GetEnvironment()
        {
            return Get(EnvironmentKey);
        }

        public void SaveEnvironment(string environment)
        {
            Save(EnvironmentKey, environment);
        }

        /// <summary>
        /// Never null: without a saved user it is a blank LoginModel.
        /// </summary>
        public LoginModel GetUserPreferences()
        {
            string json = Get(UserPreferencesKey);
            // On a fresh install there is no row, so json is null and a new LoginModel is
            // returned.
            return json == null ? new LoginModel() : JsonConvert.DeserializeObject<LoginModel>(json);
        }

        public void SaveUserPreferences(LoginModel loginModel)
        {
            Save(UserPreferencesKey, JsonConvert.SerializeObject(loginModel));
        }

        public void DeleteUserPreferences()
        {
            // Deletes by primary key, so afterwards GetUserPreferences returns a blank LoginModel
            // again.
            connection.Delete<Preference>(UserPreferencesKey);
        }

        public string GetSelectedDealers()
        {
            return Get(SelectedDealersKey);
        }

        public void SaveSelectedDealers(string selectedDealers)
        {
            Save(SelectedDealersKey, selectedDealers);
        }

        public void SaveTokenNameHeader(string tokenNameHeader)
        {
            Save(TokenNameHeaderKey, tokenNameHeader);
        }

        public void SaveIVNameHeader(string ivNameHeader)
        {
            Save(IVNameHeaderKey, ivNameHeader);
        }
    }
}
