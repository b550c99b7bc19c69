/*
 * Groups the local stores for keys, decrypted files, contacts, passwords and files in one object.
 * The constructor creates a fresh instance of each, so no property starts out null.
 */
namespace Welrora.Windows.Common
{
    public class Storage
    {
        public Storage()
        {
            Keys = new LocalKeysStorage();
            DecryptedFiles = new DecryptedFilesStorage();
            Contacts = new ContactListStorage();
            Passwords = new PasswordsListStorage();
            Files = new FilesListStorage();
        }

        public LocalKeysStorage Keys { get; set; }

        public DecryptedFilesStorage DecryptedFiles { get; set; }

        public ContactListStorage Contacts { get; set; }

        public PasswordsListStorage Passwords { get; set; }

        public FilesListStorage Files { get; set; }
    }
}
