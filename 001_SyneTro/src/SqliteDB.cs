/*
 * Keeps app data in one SQLite file under the user's local application data folder, opened through
 * the sqlite-net connection. The constructor opens that file and maps tables for symbols, recent
 * servers, users, accounts, journal entries and settings. Each lookup method then runs
 * parameterized SQL on the shared connection. Most of them store the rows in a public list
 * property before returning either the whole list or its first row, which is null when nothing
 * matches.
 */
using SQLite;
using System.Collections.Generic;
using System.IO;
using SyneTro.Responses;
using System.Linq;
using System;

namespace SyneTro
{
    public class SqliteDB
    {
        /// <summary>
        /// One connection, opened in the constructor and used by every query method. It is public,
        /// so outside code can also run statements on it.
        /// </summary>
        public SQLiteConnection db;
        /// <summary>
        /// These lists hold whatever the last matching query returned. The next call replaces them,
        /// so a caller that keeps a reference sees old data.
        /// </summary>
        public List<SymbolDB> SymbolsList { get; private set; }
        public List<Account> AccountsList { get; private set; }
        public List<Server> RecentServers { get; private set; }
        public List<UserInfo> AllUsers { get; private set; }
        public List<Journal> JournalList { get; private set; }

        private readonly string dbPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "VertexTraderSettings21.db3");
        public SqliteDB()
        {
            // Both branches open the same file and call CreateTable for the same six types, only
            // in a different order. sqlite-net's CreateTable creates a missing table and adds
            // missing columns, so running it on an existing file keeps the schema current. The
            // true argument stores DateTime values as ticks.
            if (!File.Exists(dbPath))
            {
                db = new SQLiteConnection(dbPath, true);
                db.CreateTable<SymbolDB>();
                db.CreateTable<Server>();
                db.CreateTable<UserInfo>();
                db.CreateTable<Account>();
                db.CreateTable<Journal>();
                db.CreateTable<Settings>();
                
            }
            else
            {
                db = new SQLiteConnection(dbPath, true);
                db.CreateTable<SymbolDB>();
                db.CreateTable<Server>();
                db.CreateTable<Account>();
                db.CreateTable<UserInfo>();
                db.CreateTable<Settings>();
                db.CreateTable<Journal>();
            }
        }

        [Table("Symbols")]
        public class SymbolDB
        {
            /// <summary>
            /// SymbolName is the primary key, so each symbol has at most one row and SelectSymbol
            /// finds at most one.
            /// </summary>
            [PrimaryKey, Column("SymbolName")]
            public string SymbolName { get; set; }
            public bool IsVisible { get; set; }
            public bool IsFavorite { get; set; }
            public int Index { get; set; }
            public int FavIndex { get; set; }
            public int GroupingIndex { get; set; }
            public string Cart { get; set; }
            public long Id { get; set; }
            public long ParentId { get; set; }

        }

        [Table("RecentServers")]
        public class Server
        {
            /// <summary>
            /// SQLite assigns ID on insert, so new rows leave it at zero.
            /// </summary>
            [PrimaryKey, AutoIncrement, Column("ID")]
            public int ID { get; set; }
            [Column("ServerName")]
            public string ServerName { get; set; }
        }

        [Table("AllServers")]
        public class FullServer
        {
#pragma warning disable 
            [PrimaryKey, AutoIncrement, Column("ID")]
            public string ServerName { get; set; }
            [Column("ServerData")]
            public string ServerData { get; set; }
            [Column("ServerSymbols")]
            public string ServerSymbols { get; set; }
#pragma warning restore
        }

        [Table("Settings")]
        public class Settings
        {

            /// <summary>
            /// Name is the key, so each setting name has one Value, kept as a string that callers
            /// parse.
            /// </summary>
            [PrimaryKey, Column("Name")]
            public string Name { set; get; }

            [Column("Value")]
            public string Value { set; get; }

        }

        public SymbolDB SelectSymbol(string SymbolName)
        {
            // The ? placeholder binds SymbolName as a parameter rather than pasting it into the
            // SQL text. For a name with no row, the list is empty and FirstOrDefault returns null.
            SymbolsList = db.Query<SymbolDB>("select * from \"Symbols\" where \"SymbolName\" = ?", SymbolName);
            return SymbolsList.FirstOrDefault();
        }

        public Settings GetSetting(string SettingName)
        {
            // Returns null for a setting that was never stored. Unlike the other lookups, it
            // leaves the cached lists unchanged.
            return db.Query<Settings>("select * from \"Settings\" where \"Name\" = ?", SettingName).FirstOrDefault();
        }

        public List<SymbolDB> GetSymbols()
        {
            SymbolsList = db.Query<SymbolDB>("select * from \"Symbols\"");
            return SymbolsList;
        }

        public Account getSelectedAccount(string ClientID)
        {
            AccountsList = db.Query<Account>("select * from \"SelectedAccounts\" where \"LoginId\" = ?", ClientID);
            return AccountsList.FirstOrDefault();
        }

        public List<Account> getSelectedAccount()
        {
            AccountsList = db.Query<Account>("select * from SelectedAccounts");
            return AccountsList;
        }

        public Account DeleteSelectedAccount(string ClientID)
        {
            AccountsList = db.Query<Account>("DELETE from \"SelectedAccounts\" where \"LoginId\" = ?", ClientID);
            return AccountsList.FirstOrDefault();
        }

        public Account InsertSelectedAccount(string ClientID)
        {
            AccountsList = db.Query<Account>("DELETE from \"SelectedAccounts\" where \"ClientId\" = ?", ClientID);
            return AccountsList.FirstOrDefault();
        }

        public Server SelectRecentServers(string serverName)
        {
            RecentServers = db.Query<Server>("select * from \"RecentServers\" where \"ServerName\" = ?", serverName);
            return RecentServers.FirstOrDefault();
        }

        public List<Server> SelectRecentServers()
        {
            RecentServers = db.Query<Server>("select * from RecentServers");
            return RecentServers;
        }
        public List<UserInfo> SelectUsernames()
        {
            // This overload does not update AllUsers, unlike SelectUsername.
            return db.Query<UserInfo>("select * from UsersInfoList");
        }
        public UserInfo SelectUsername(string accountId)
        {
            try
            {
                // Users are matched by account id together with the CompanyName of the currently
                // selected server. The same account id under another server is therefore not
                // found.
                AllUsers = db.Query<UserInfo>("select * from \"UsersInfoList\" where \"AccountID\" = ? and \"ServerName\" = ?", accountId, VertexAppManager.Instance.SelectedServer.CompanyName);
                return AllUsers.FirstOrDefault();
            }
            catch (Exception)
            {

            }
            return null;
        }


        [Table("Journal")]
        public class Journal
        {
            [PrimaryKey, AutoIncrement, Column("ID")]
            public int ID { get; set; }
            /// <summary>
            /// Stored as ticks because of the constructor's true flag.
            /// </summary>
            [Column("DateTime")]
            public DateTime DateTime { get; set; }
            [Column("Information")]
            public string Information { get; set; }

        }

        public List<Journal> GetJournals()
        {
            // The query has no ORDER BY, so row order is whatever SQLite returns, not sorted by
            // DateTime.
            JournalList = db.Query<Journal>("select * from Journal");
            return JournalList;
        }


    }
}
