namespace UI
{
    public static class StringExtension
    {
        /// <summary>
        /// The text with its first character in upper case, e.g. "hard" gives "Hard"; an empty
        /// text stays empty.
        /// </summary>
        public static string FirstCharToUpper(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return char.ToUpper(text[0]) + text.Substring(1);
        }
    }
}
