/*
 * Holds fixed values for the Windows client: data file paths, two Guid ids and the encrypted file
 * extension. The path values are built in a static constructor, which runs on first use of any
 * Path member and also creates the folder the files live in.
 */
using System.IO;

namespace Welrora.Windows.Common
{
    public static class Constants
    {
        public static class Path
        {
            public static readonly string LocalFolder;
            public static readonly string DecryptedFilesPath;
            public static readonly string KeysFilePath;
            public static readonly string ContactsFilePath;
            public static readonly string PasswordsFilePath;
            public static readonly string FilesFilePath;
            public static readonly string ServerPublicKeyPath;
            
            static Path()
            {
                // Data files live in a Welrora folder under the user's local application data
                // folder.
                LocalFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "//Welrora";
                DecryptedFilesPath = LocalFolder + "//DecryptedFiles.bin";
                KeysFilePath = LocalFolder + "//AppData.bin";
                ContactsFilePath = LocalFolder + "//Contacts.bin";
                PasswordsFilePath = LocalFolder + "//Passwords.bin";
                FilesFilePath = LocalFolder + "//Files.bin";
                // This path is relative, so it resolves against the current working directory, not
                // the local folder.
                ServerPublicKeyPath = "Resources/ServerPublicKey.bin";

                if (!Directory.Exists(LocalFolder))
                    Directory.CreateDirectory(LocalFolder);
            }
        }

        public static class Id
        {
            public static readonly System.Guid AnyUser = System.Guid.Parse("a51ff10a-8730-4615-81ff-eccfe0a137c0");
            public static readonly System.Guid AllContacts = System.Guid.Parse("9c8dc54d-3fd7-4092-9718-6dde3846cdb1");
        }
        
        public static class Extension
        {
            /// <summary>
            /// App compares Path.GetExtension against this value, so it includes the leading dot.
            /// </summary>
            public const string Crypted = ".crym";
        }
    }
}
