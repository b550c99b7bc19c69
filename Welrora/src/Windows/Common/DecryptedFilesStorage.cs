/*
 * Keeps a persisted list of file paths under the fixed key "any", so it is shared by all logins
 * while still using the session entropy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Welrora.Windows.Common
{
    public class DecryptedFilesStorage : BaseStorage
    {
        private List<string> Files { get; set; }

        public void Add(string path)
        {
            Files.Add(path);
            // Save is not awaited, so Add and Remove return before the write finishes.
            Save();
        }

        public void Remove(string path)
        {
            Files.Remove(path);
            Save();
        }

        /// <summary>
        /// Returns the earliest still-listed path without removing it, or null when nothing is
        /// loaded or listed.
        /// </summary>
        public string Pop()
        {
            if (Files != null && Files.Count > 0)
                return Files[0];

            return null;
        }

        public override Task Save()
        {
            return Task.Factory.StartNew(() =>
            {
                Serialize(Files, "any", App.SessionData.Entropy, Constants.Path.DecryptedFilesPath);
                return;
            });
        }

        public override async Task Load()
        {
            var task = Task<List<string>>.Factory.StartNew(() =>
            {
                return Deserialize<List<string>>(Constants.Path.DecryptedFilesPath, "any", App.SessionData.Entropy) ??
                       new List<string>();
            });
            Files = await task;
        }
    }
}
