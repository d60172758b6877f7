using System;

namespace VolleyballCMSProvider
{
    /// <summary>
    /// The news of the messages inbox, as the CMS sends them; field names follow the inbox's readers.
    /// </summary>
    public class News
    {
        public New[] news;
    }

    public class New
    {
        public int id;
        public string title;
        public string body;
        /// <summary>
        /// Address of the message's picture; empty when it has none.
        /// </summary>
        public string media;
        /// <summary>
        /// The first category names the language of the message ("PL" or "EN", as the inbox asks).
        /// </summary>
        public Category[] category;
        public DateTime modified;

        public DateTime GetModificationDate()
        {
            return modified;
        }
    }

    public class Category
    {
        public string name;
    }
}
