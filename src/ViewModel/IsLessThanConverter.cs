using System;
using System.Windows.Data;
using System.Globalization;

namespace FenneFen.ViewModel
{
    public class IsLessThanConverter : IValueConverter
    {
        public object Convert(object Value, Type TargetType, object Parameter, CultureInfo Culture)
        {
            double val = System.Convert.ToDouble(Value, Culture);
            // The parameter must be a number string written in XAML, so it is parsed with the
            // invariant culture, not the current thread culture.
            double limit = double.Parse(Parameter as string, CultureInfo.InvariantCulture);

            // Strictly less: a value of 5 with limit "5" gives false.
            return val < limit;
        }

        public object ConvertBack(object Value, Type TargetType, object Parameter, CultureInfo Culture)
        {
            throw new NotSupportedException();
        }
    }
}
