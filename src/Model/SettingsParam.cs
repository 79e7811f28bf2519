using System;
using System.IO;
using System.Xml.Serialization;

namespace FenneFen.Model
{
    /// <summary>
    /// Per-user settings, kept in a small XML file (user.config).
    /// </summary>
    public class SettingsParam
    {
        /// <summary>0, 1, 2: the window scale 0.75, 1.0, 1.25.</summary>
        public int FontSize;
        /// <summary>0 metres, 1 feet and inches.</summary>
        public int DispUnit;

        /// <summary>
        /// Null when the file is missing or unreadable.
        /// </summary>
        public static SettingsParam LoadParams(string path)
        {
            try
            {
                using (var Stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    return new XmlSerializer(typeof(SettingsParam)).Deserialize(Stream) as SettingsParam;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException)
            {
                return null;
            }
        }

        public bool SaveParams(string path)
        {
            try
            {
                using (var Stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(typeof(SettingsParam)).Serialize(Stream, this);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
