/*
 * Pulls values out of device web page text with plain string searches and regular expressions: a
 * meta refresh delay and target page, the value and max of a progress tag, the text of a 'key:
 * value' line, and the seconds in a 'will reboot in N seconds' message. On text that does not
 * match, each method returns false or an empty string.
 */
using System;
using System.Text.RegularExpressions;

namespace FenneFen.Model
{
    public static class ContentsPaser
    {
        /// <summary>
        /// For '&lt;meta http-equiv="refresh" content="5; URL=next.html"&gt;' this gives content 5
        /// and page next.html. Only 'refresh' is matched without case; 'URL' and 'content' must be
        /// spelled exactly so, and content must come before URL inside the tag.
        /// </summary>
        public static bool RedirectorTryParser(string str, out int content, out string page)
        {
            content = 0;
            page = "";
            int CurrentIndex;
            int lastpos;

            if (str == null)
                return false;

            // The refresh tag, wherever it stands among the page's other meta tags.
            var refresh = Regex.Match(str, "<meta http-equiv=[\"']?(?i:refresh)");
            if (!refresh.Success)
                return false;
            CurrentIndex = refresh.Index;

            // The tag ends at the first '>' after the match, and all later searches look only
            // inside that tag, so a URL in a later tag is never picked up.
            if ((lastpos = str.IndexOf(">", CurrentIndex)) < 0)
                return false;

            lastpos++;
            var tag = str.Substring(CurrentIndex, lastpos - CurrentIndex);

            lastpos = tag.IndexOf("URL");
            CurrentIndex = tag.IndexOf("content");

            if ((CurrentIndex < 0) || (lastpos < CurrentIndex))
                return false;

            // All digits between content and URL are joined, so '5; ' gives 5 but '1.5; ' would
            // give 15; if there are no digits, TryParse fails and the method returns false.
            var temp = Regex.Replace(tag.Substring(CurrentIndex, lastpos - CurrentIndex), @"[^0-9]", "");

            if(int.TryParse(temp, out int timeout))
            {
                content = timeout;
                lastpos = tag.IndexOf(">");
                CurrentIndex = tag.IndexOf("URL");

                if ((CurrentIndex < 0) || (lastpos < 0))
                    return false;

                // Skips the three letters of URL; the trim then strips the '=', quotes, semicolons
                // and spaces around the address, which leaves next.html in the example.
                CurrentIndex += 3;

                char[] trimChars = { ';', '=', '\"', '\'', '<', '>', ' ' };
                page = tag.Substring(CurrentIndex, lastpos - CurrentIndex).Trim(trimChars);

                return true;
            }

            return false;
        }


        /// <summary>
        /// For '&lt;progress value="30" max="100"&gt;' this gives value 30 and max 100. It expects
        /// value before max, and the max digits are taken from max to the end of the opening tag.
        /// </summary>
        public static bool ProgressTryParser(string str, out int value, out int max)
        {
            value = 0;
            max = 0;
            int start;
            int stop;

            if (str == null)
                return false;

            if ((start = str.IndexOf("<progress")) < 0)
                return false;

            if ((stop = str.IndexOf("</progress>")) < 0)
                return false;

            var tag = str.Substring(start, stop - start);
            
            // Only the opening tag: the text inside the element may show digits too.
            tag = tag.Substring(0, tag.IndexOf('>') + 1);
            int value_pos;
            int max_pos;
            string s_value;
            string s_max;

            // Searches only the opening tag; an opening tag without '>' has been cut to an empty
            // string, so this search fails and false is returned.
            value_pos = tag.IndexOf("value");
            max_pos = tag.IndexOf("max");

            if ((value_pos < 0) || (max_pos < value_pos))
                return false;            

            s_value = tag.Substring(value_pos, max_pos-value_pos);
            s_max = tag.Substring(max_pos, tag.Length - max_pos);

            if(int.TryParse(Regex.Replace(s_value, "[^0-9]", ""), out int value_) == false)
                return false;

            if (int.TryParse(Regex.Replace(s_max, "[^0-9]", ""), out int max_) == false)
                return false;

            value = value_;
            max = max_;

            return true;
        }

        public static string GetResponesKeyword(string str, string key)
        {
            // The key goes into the pattern unescaped and is matched without case. The alternation
            // binds loosest, so the group is either the lazy text up to the next \n or a bare line
            // break; for 'progress: 45%\r\n' with key 'progress' it captures ' 45%\r\n', which
            // Trim turns into '45%'.
            Regex regex = new Regex(key + @":(.*?\n|\r\n|\r)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var m = regex.Match(str);

            if (m.Success)
                return m.Groups[1].Value.Trim();

            return "";
        }

        public static string GetRebootTime(string str)
        {
            // Returns the digits as text; DanteUpdateResultAysnc treats an empty string as a
            // missing message.
            Regex regex = new Regex(@"will reboot in (\d+) seconds", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var m = regex.Match(str);

            if (m.Success)
                return m.Groups[1].Value.Trim();

            return "";
        }
    }
}
