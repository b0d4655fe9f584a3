/*
 * Converts a bound base64 string into an image source. The text is decoded once, and each stream
 * request gets a new memory stream over the same bytes.
 */
using System;

namespace MinGjenvinningMaui.Converters
{
    class Base64ToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string? base64String = (string?)value;
            // Null input returns null, which leaves the image empty.
            if(base64String == null)
                return null;

            byte[] imageBytes = System.Convert.FromBase64String(base64String);
            return ImageSource.FromStream(() => new MemoryStream(imageBytes));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
