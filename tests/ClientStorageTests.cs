/*
 * Tests the client's local storage. A BaseStorage subclass writes several logins' lists into one
 * temporary file through Serialize and Deserialize, and Dpapi protects and unprotects bytes with
 * and without entropy. xUnit builds a new instance for each test, so every test gets its own file
 * path, which Dispose deletes afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Welrora.Windows.Common;
using Welrora.Windows.Utilities;
using Xunit;

namespace Welrora.Tests
{
    public class ClientStorageTests : IDisposable
    {
        private static readonly byte[] Entropy = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };

        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");

        /// <summary>
        /// Subclasses BaseStorage as FilesListStorage and the other stores do.
        /// </summary>
        private class ListStorage : BaseStorage
        {
            private readonly string _path;

            public ListStorage(string path)
            {
                _path = path;
            }

            public override Task Save()
            {
                throw new NotSupportedException();
            }

            public override Task Load()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Always uses the fixed Entropy, so every login's part of the file is written and read
            /// with the same entropy.
            /// </summary>
            public void Save(List<string> data, string login)
            {
                Serialize(data, login, Entropy, _path);
            }

            public List<string> Load(string login)
            {
                return Deserialize<List<string>>(_path, login, Entropy);
            }
        }

        public void Dispose()
        {
            File.Delete(_path);
        }

        [Fact]
        public void EachLoginReadsItsOwnPartOfTheSharedFile()
        {
            var storage = new ListStorage(_path);
            storage.Save(new List<string> { "ann's" }, "ann");
            storage.Save(new List<string> { "bob's" }, "bob");
            // Saving ann a second time must replace her list, not append to it, and must leave
            // bob's part in place.
            storage.Save(new List<string> { "ann's", "new" }, "ann");

            Assert.Equal(new[] { "ann's", "new" }, storage.Load("ann"));
            // A second instance on the same path has to read bob's part back from the file itself.
            Assert.Equal(new[] { "bob's" }, new ListStorage(_path).Load("bob"));
            // A login that never saved gets null, not an empty list.
            Assert.Null(storage.Load("carol"));
        }

        [Fact]
        public void DpapiOpensOnlyWhatItProtected()
        {
            var data = Encoding.UTF8.GetBytes("password hash");
            var protectedData = Dpapi.Protect(data, Entropy);

            Assert.NotEqual(data, protectedData);
            Assert.Equal(data, Dpapi.Unprotect(protectedData, Entropy));
            // Protect without entropy also round-trips through Unprotect without entropy.
            Assert.Equal(data, Dpapi.Unprotect(Dpapi.Protect(data)));
            // Entropy other than the one used to protect makes Unprotect return null rather than
            // throw.
            Assert.Null(Dpapi.Unprotect(protectedData, new byte[16]));
        }
    }
}
