/*
 * Static record of popup URLs. AddUrl creates the list on first use and appends to it, keeping
 * duplicates. HasUrl reports whether an exact match exists and can remove one occurrence of it;
 * before any URL has been added, it returns false.
 */
using System.Collections.Generic;

namespace TalveRa
{
    public static class PopupUrlList
    {
        private static List<string> UrlList;

        public static void AddUrl(string url)
        {
            if (UrlList == null)
            {
                UrlList = new List<string>();
            }
            UrlList.Add(url);
        }

        public static bool HasUrl(string url, bool remove)
        {
            if (UrlList != null && UrlList.Exists(x => x == url))
            {
                if (remove)
                {
                    UrlList.Remove(url);
                }
                return true;
            }
            return false;
        }
    }
}
