/*
 * Holds one contact's display data for WPF data binding; Description and Verified raise change
 * notifications through the base class's OnPropertyChanged, while Id, Title, Devices and Image
 * change without notifying.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Welrora.Windows.Common;
using Welrora.Windows.Models;

namespace Welrora.Windows.ViewModels
{
    public class ContactViewModel : BaseViewModel
    {
        private bool _verified;

        private ImageSource _image;

        public Guid Id { get; set; }

        public string Title { get; set; }

        private string _description;

        public string Description
        {
            get
            {
                if (!_verified)
                {
                    // An unverified contact shows the placeholder text; the stored description is
                    // kept for when Verified becomes true.
                    return (string)Application.Current.FindResource("Main_UnverifiedUser");
                }
                return _description;
            }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public ImageSource Image
        {
            get
            {
                // The default image is built on the first read and cached in _image; setting Image
                // to null makes the next read build a fresh default.
                return
                   _image ?? (_image = new BitmapImage(new Uri("../Resources/Images/One_contact.png",
                                                                                  UriKind.Relative)));
            }
            set
            {
                _image = value;
            }
        }

        public List<ContactDeviceInfo> Devices { get; set; }

        public bool Verified
        {
            get
            {
                return _verified;
            }
            set
            {
                _verified = value;
                OnPropertyChanged("Verified");
                // Description's getter depends on _verified, so bound views must re-read it
                // whenever the flag changes, switching between the placeholder resource and the
                // stored text.
                OnPropertyChanged("Description");
            }
        }
    }
}
