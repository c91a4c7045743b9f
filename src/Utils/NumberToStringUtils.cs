using System;


namespace Utils
{
    public static class NumberToStringUtils
    {
        public static string GetStringWithDecimalFromValue(float value)
        {
            // Math.Round uses banker's rounding, so 0.25 becomes 0.2 and 0.35 becomes 0.4.
            double roundedNumber = Math.Round(value, 1);

            string outputString;
            if (roundedNumber - (Int32)roundedNumber == 0) // Si c'est un nombre rond, on ajoute la décimale
            {
                // The current culture's separator, as for other numbers, e.g. 3 gives "3,0" or "3.0".
                outputString = roundedNumber.ToString("0.0");
            }
            else
            {
                // Non-integer output uses the current culture's separator, e.g. 2.5 may print
                // "2.5" in some cultures.
                outputString = roundedNumber + "";
            }

            return outputString;
        }
    }

}
