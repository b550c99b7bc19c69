using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace Welrora.Windows.ViewModels
{
    /// <summary>
    /// Element that only carries a title, a description and an image for bindings or templates.
    /// </summary>
    public class GenegalContact : FrameworkElement
    {
        
        // using a DependencyProperty as the backing store for Title.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(GenegalContact), new PropertyMetadata(null));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        // using a DependencyProperty as the backing store for Description.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(GenegalContact), new PropertyMetadata(null));
        
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// Image accepts any ImageSource, such as a bitmap or drawing.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(GenegalContact), new PropertyMetadata(null));
        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty,value); }
        }
    }
}
