/*
 * Persists the current login's FileModel list in the file at Constants.Path.FilesFilePath.
 */
using Welrora.Windows.Models;

namespace Welrora.Windows.Common
{
    public class FilesListStorage : BaseMessagesListStorage<FileModel>
    {
        public FilesListStorage() : base(Constants.Path.FilesFilePath)
        {
           
        }
    }
}
