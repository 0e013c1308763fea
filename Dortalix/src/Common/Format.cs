namespace Dortalix.Common
{
    using System.Text;

    /// <summary>
    /// Formats of names read from a database schema.
    /// </summary>
    public static class Format
    {
        /// <summary>
        ///     Words split at underscores and where a capital follows a small letter or digit, each
        ///     word capitalised: "CustomerId" and "customer_id" give "Customer Id".
        /// </summary>
        public static string ToFriendlyNameFormat(string name)
        {
            StringBuilder sb = new StringBuilder();
            bool wordStart = true;
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c == '_' || c == ' ')
                {
                    wordStart = true;
                    continue;
                }
                if (i > 0 && char.IsUpper(c) && char.IsLetterOrDigit(name[i - 1]) && !char.IsUpper(name[i - 1]))
                    wordStart = true;
                if (wordStart && sb.Length > 0)
                    sb.Append(' ');
                sb.Append(wordStart ? char.ToUpper(c) : c);
                wordStart = false;
            }
            return sb.ToString();
        }

        /// <summary>
        ///     The first three letters of the name in lower case: facility and course_master give fac
        ///     and cou.
        /// </summary>
        public static string ToAbbrvFormat(string name)
        {
            string letters = name.Replace(" ", "").Replace("_", "").ToLower();
            return letters.Length > 3 ? letters.Substring(0, 3) : letters;
        }

        /// <summary>
        ///     The name with its first letter in lower case: "CustomerName" gives "customerName".
        /// </summary>
        public static string ToCamelCaseFormat(string name)
        {
            if (name.Length == 0)
                return name;
            return char.ToLower(name[0]) + name.Substring(1);
        }
    }
}
