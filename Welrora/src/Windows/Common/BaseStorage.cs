/*
 * Keeps several logins' data in one file: each entry is an object graph serialized with
 * BinaryFormatter, passed through Dpapi with caller-supplied entropy and stored under its login
 * key. Saving one login rereads the whole file, replaces that entry and rewrites everything, so
 * other logins' entries survive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using Welrora.Windows.Utilities;

namespace Welrora.Windows.Common
{
    public abstract class BaseStorage
    {
        private struct StorageUserPart
        {
            public Guid UserId;
            public byte[] Body;
        }

        public abstract Task Save();
        public abstract Task Load();

        #region UserIdSecuring

        protected void Serialize<TData>(TData data, string login, byte[] entropy, string path)
        {
            // Only SerializationException is swallowed, skipping the write; I/O or Dpapi failures
            // propagate.
            try
            {
                // Получаем недешифрованные данные
                var ms = new MemoryStream();
                var bf = new BinaryFormatter();
                bf.Serialize(ms, data);
                var dataForUser = ms.GetBuffer();
                // шифруем их
                var encoded = Dpapi.Protect(dataForUser, entropy);
                // местами моделируем данные
                var fileBytes = LoadFile(path);
                // Keys compare case-sensitively, so 'User' and 'user' would be separate entries.
                if (fileBytes.ContainsKey(login))
                    fileBytes[login] = encoded;
                else
                    fileBytes.Add(login, encoded);
                // сохраняем в файл
                SaveFile(path, fileBytes);
                return;
            }
            catch (SerializationException)
            { }
        }

        protected TData Deserialize<TData>(string path, string login, byte[] entropy, object additional = null)
            where TData : class
        {
            try
            {
                // загружаем из файла
                var fileBytes = LoadFile(path);
                if (!fileBytes.ContainsKey(login))
                    return null;

                // распаковываем данные
                var unpackedData = Dpapi.Unprotect(fileBytes[login], entropy);
                var ms = new MemoryStream(unpackedData);
                // A non-null additional object travels in the StreamingContext, where
                // serialization callbacks can read it.
                var bf = additional == null
                            ? new BinaryFormatter()
                            : new BinaryFormatter(new SurrogateSelector(),
                                                  new StreamingContext(StreamingContextStates.All,
                                                                       additional));
                return (TData)bf.Deserialize(ms);

            }
            catch (SerializationException)
            {
                // Unreadable data yields a fresh TData from its parameterless constructor, whereas
                // a missing login yields null.
                return Activator.CreateInstance<TData>();
            }
        }

        private void SaveFile(string path, Dictionary<string, byte[]> userParts)
        {
            // FileMode.Create truncates the old file, so the full dictionary must be written each
            // time.
            using (var bw = new BinaryWriter(new FileStream(path, FileMode.Create)))
            {
                // Layout: int version, int count, then per entry a length-prefixed login, an int
                // size and the raw bytes; logins 'a' and 'bc' with 3 and 5 bytes take 8 + 9 + 12 =
                // 29 bytes.
                bw.Write(1); // version
                bw.Write(userParts.Count); // items count
                foreach (var item in userParts)
                {
                    bw.Write(item.Key);              // login  
                    bw.Write(item.Value.Length);     // data byte array size
                    bw.Write(item.Value);            // data itself
                }
                bw.Flush();
            }
        }

        private Dictionary<string, byte[]> LoadFile(string path)
        {
            var result = new Dictionary<string, byte[]>();
            if (File.Exists(path))
            {
                using (var br = new BinaryReader(new FileStream(path, FileMode.Open)))
                {
                    // version
                    var version = br.ReadInt32();

                    // Reads must mirror SaveFile's order; a truncated file makes the reader throw
                    // EndOfStreamException.
                    var count = br.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        var login = br.ReadString();      // email
                        var size = br.ReadInt32();              // encoded device data
                        var data = br.ReadBytes(size);
                        // A repeated login would make Add throw ArgumentException; SaveFile writes
                        // from a dictionary, so it never produces one.
                        result.Add(login, data);
                    }
                }
            }
            return result;
        }
        #endregion

    }
}
