/*
 * Turns a focus flag into a border colour for bindings, and works in one direction only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MainNS.Converters
{
    public class BooleanToColorConverter : IValueConverter
    {
        /// <summary>Parameter 3: a field's border, in the primary colour while it has the focus.</summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the parameter "3" picks a colour from the resources, and then value must be a
            // bool or the cast throws. Any other parameter, or none, gives Color.Default.
            if (parameter?.ToString() == "3")
            {
                return Application.Current.Resources[(bool)value ? "PrimaryColor" : "Gray-300"];
            }
            return Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
