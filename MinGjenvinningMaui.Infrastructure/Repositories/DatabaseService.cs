/*
 * Stores the login token, the card holder record and the card list in a local SQLite file, through
 * one connection shared by all instances. Through these methods, the Token and Kortdisponent
 * tables each keep at most one row, because each save deletes before it inserts. The card list is
 * stored as a single JSON row. Each card operation loads the whole list, changes it in memory and
 * writes it back through SaveKortlisteAsync. Cards are matched by Kortnummer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Domain.Models;
using SQLite;
using Newtonsoft.Json;
using MinGjenvinningMaui.Infrastructure.Repositories.DBRepository;
using System.IO;

namespace MinGjenvinningMaui.Infrastructure.Repositories
{
    internal class DatabaseService : IDatabaseService
    {

        /// <summary>
        /// Static, so every instance works on the same file and connection; DateTime values are
        /// stored as ticks.
        /// </summary>
        private static readonly SQLiteAsyncConnection _database = new SQLiteAsyncConnection(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "mingjenvinning.db3"),
            storeDateTimeAsTicks: true);

        /// <summary>
        /// Runs once, before first use, and blocks until all three tables exist, so no query runs
        /// against a missing table.
        /// </summary>
        static DatabaseService()
        {
            _database.CreateTableAsync<Token>().Wait();
            _database.CreateTableAsync<Kortdisponent>().Wait();
            _database.CreateTableAsync<DbKortRepository>().Wait();
        }

        /// <summary>
        /// Saving goes through SaveKortdisponentAsync, so this new, empty record replaces any
        /// existing one.
        /// </summary>
        public async Task<Kortdisponent> CreateNewKortdisponentAsync()
        {
            var results = new Kortdisponent();
            await SaveKortdisponentAsync(results);
            return results;
        }

        public async Task<Kortdisponent> GetKortdisponentAsync()
        {
            // Returns null when no record has been saved yet.
            return await _database.Table<Kortdisponent>().FirstOrDefaultAsync();
        }

        public async Task SaveTokenAsync(Token token)
        {
            // Clearing the table first keeps exactly one stored token after the insert.
            await _database.DeleteAllAsync<Token>();
            await _database.InsertAsync(token);
        }

        public async Task<Token> GetTokenAsync()
        {
            return await _database.Table<Token>().FirstOrDefaultAsync();
        }

        public async Task DeleteAllTokensAsync()
        {
            await _database.DeleteAllAsync<Token>();
        }

        public async Task DeleteAllKortdisponentAsync()
        {
            await _database.DeleteAllAsync<Kortdisponent>();
        }

        public async Task<IList<Kort>> GetKortlisteAsync()
        {
            // The whole card list lives as a single JSON row; with no row yet, as on a fresh
            // install, the list is empty.
            var dbKortliste = await _database.Table<DbKortRepository>().FirstOrDefaultAsync();
            if (dbKortliste == null)
            {
                return new List<Kort>();
            }
            return JsonConvert.DeserializeObject<List<Kort>>(dbKortliste.JsonKortliste);
        }

        /// <summary>
        /// Linear search over the deserialized list that returns the first card with a matching
        /// number, or null when none matches or the list is empty.
        /// </summary>
        public async Task<Kort> GetKortAsync(string kortnummer)
        {
            var kortliste = await GetKortlisteAsync();
            foreach(var kort in kortliste)
            {
                if (kort.Kortnummer.Equals(kortnummer))
                    return kort;
            }
            return null;
        }

        public async Task<int> SaveKortdisponentAsync(Kortdisponent kortdisponent)
        {
            // Removes the previous record so the table keeps a single row.
            if(await GetKortdisponentAsync() != null)
            {
                await _database.DeleteAllAsync<Kortdisponent>();
            }
            // The result is the number of rows inserted, as sqlite-net reports it.
            return await _database.InsertAsync(kortdisponent);
        }

        public async Task SaveKortAsync(Kort kort)
        {
            var kortliste = await GetKortlisteAsync();
            // No duplicate check is made, so a second card with the same Kortnummer is also
            // stored, and the lookup, update and remove methods act only on the first match.
            kortliste.Add(kort);
            await SaveKortlisteAsync(kortliste);
        }

        /// <summary>
        /// If no card has the same number, the loop finds nothing and the stored list is left
        /// unchanged.
        /// </summary>
        public async Task UpdateKortAsync(Kort kort)
        {
            var kortliste = await GetKortlisteAsync();
            for (int i = 0; i < kortliste.Count; i++)
            {
                if (kortliste[i].Kortnummer.Equals(kort.Kortnummer))
                {
                    kortliste[i] = kort;
                    await SaveKortlisteAsync(kortliste);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes only the first card whose number matches; the list is written back only when a
        /// match was found.
        /// </summary>
        public async Task RemoveKortAsync(Kort kort)
        {
            var kortliste = await GetKortlisteAsync();
            for (int i = 0; i < kortliste.Count; i++)
            {
                if (kortliste[i].Kortnummer.Equals(kort.Kortnummer))
                {
                    kortliste.RemoveAt(i);
                    await SaveKortlisteAsync(kortliste);
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces the stored list as a whole; for example, three cards become one row holding a
        /// JSON array of three objects.
        /// </summary>
        public async Task SaveKortlisteAsync(IList<Kort> kortliste)
        {
            await _database.DeleteAllAsync<DbKortRepository>();
            var json = JsonConvert.SerializeObject(kortliste);
            var kortRepository = new DbKortRepository { JsonKortliste = json };
            await _database.InsertAsync(kortRepository);
        }

        /// <summary>
        /// After this call, GetKortlisteAsync returns an empty list.
        /// </summary>
        public async Task DeleteKortReposytoryAsync()
        {
            await _database.DeleteAllAsync<DbKortRepository>();
        }
    }
}
