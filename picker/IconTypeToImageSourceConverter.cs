using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace picker
{
    /// <summary>
    /// Gives the image of a file row's IconType. A normal file (OTHERS) shows Images/file.png only
    /// when ShowNormalFileIcon is true; otherwise it has no image.
    /// </summary>
    public class IconTypeToImageSourceConverter : IValueConverter
    {
        public bool ShowNormalFileIcon { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (ShowNormalFileIcon && value is IconType && (IconType)value == IconType.OTHERS)
                return new BitmapImage(new Uri("pack://application:,,,/picker;component/Images/file.png", UriKind.Absolute));

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
