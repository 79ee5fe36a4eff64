/*
 * WPF binding converter that turns true into false and false into true, for one-way bindings only,
 * since ConvertBack throws NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace SharedWPFUtilities.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any target type other than bool, including bool?, is rejected before the value is
            // read.
            if (targetType != typeof(bool))
                throw new InvalidOperationException("O Destino da conversão precisa ser do tipo Boolean");
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
