using System;
using System.Globalization;

namespace ToolsFun
{
    public static class DBConver
    {
        /// <summary>The whole number in the value (20000 or 20000.00 gives 20000); 0 when blank or not a number.</summary>
        public static int ToInt(object value)
        {
            decimal number;
            return decimal.TryParse(Convert.ToString(value), NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? (int)number : 0;
        }

        public static short ToShort(object value)
        {
            return (short)ToInt(value);
        }

        /// <summary>The date as a ROC date, such as 115/12/13.</summary>
        public static string ToRocDate(DateTime date)
        {
            return string.Format("{0}/{1:00}/{2:00}", date.Year - 1911, date.Month, date.Day);
        }

        /// <summary>1 January of the ROC year.</summary>
        public static DateTime ToNewYearDay(int rocYear)
        {
            return new DateTime(rocYear + 1911, 1, 1);
        }
    }
}
