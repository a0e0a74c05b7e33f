/*
 * Static helpers for paging captions, lenient parsing and reading a Windows user name; the parsing
 * and user-name helpers catch conversion or lookup failures and return a fallback value instead of
 * throwing.
 */
using System;
using System.Security.Principal;
namespace Taps5.Helpers {
    public class Utils {
        public static string GetItemMessage(int total, int pagenum, int pagesize) {
            // For page 3 with size 10 and total 25, the range is 21 to 30, then clipped to 25,
            // giving "21 to 25 of 25 items".
            int iFrom = ((pagenum - 1) * pagesize) + 1;
            int iTo = (pagenum * pagesize);

            if (total < iTo)
                iTo = total;

            // The bounds are computed first, but a zero or negative total still yields an empty
            // caption.
            if (total < 1)
                return "";

            string s = total > 1 ? "items" : "item";

            return String.Format("{0} to {1} of {2} {3}", iFrom, iTo, total, s);
        }

        public static bool IsNumeric(string s)
        {
            try
            {
                // Only Int32 format and range pass, so "3.5" or a value beyond int range returns
                // false, while a null string converts to 0 and counts as numeric.
                Convert.ToInt32(s);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static T GetValue<T>(string text, T defaultValue = default(T)) where T: struct
        {
            T value = defaultValue;

            if (string.IsNullOrEmpty(text))
            {
                return value;
            }

            // Any conversion failure quietly leaves the default in place.
            try
            {
                // For example, GetValue<int>("abc", 5) returns 5.
                value = (T)Convert.ChangeType(text, typeof(T));
            }
            catch (Exception)
            {

            }
            return value;
        }

        public static string GetValue(string text, string defaultValue = "")
        {
            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }

            return text;
        }

        public static string GetUserID(WindowsIdentity id)
        {
            string username;
            try
            {
                // Windows Authentication Enable - getting username
                if (string.IsNullOrEmpty(id.Name))
                {
                    username = WindowsIdentity.GetCurrent().Name;
                }
                else
                {
                    username = id.Name;
                }
                username = username.Substring(username.IndexOf(@"\"));
            }
            catch
            {
                username = "";
            }

            return username;
        }
    }
}
