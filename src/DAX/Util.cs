/*
 * Holds helpers shared by the tuning code. It builds paths under one data folder for the
 * per-system speaker tuning, the headphone tuning folder and the runtime file of each form factor.
 * It also parses comma-separated numbers and named gain lists, splits and joins profile names, and
 * wraps Trace for logging. Number parsing uses the invariant culture, so tuning text reads the
 * same under any locale.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DAX
{
    internal static class Util
    {
        /// <summary>
        /// Holds the tuning files (Tuning/) and the runtime files written per form factor.
        /// </summary>
        internal static string DataFolder { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Fentetia", "DAX");

        /// <summary>
        /// For a system ID of X this gives DataFolder/Tuning/X.xml, and the file's existence is not
        /// checked.
        /// </summary>
        public static string GetSpeakerTuningXmlFile(string systemID)
        {
            return Path.Combine(DataFolder, "Tuning", systemID + ".xml");
        }

        public static string GetHeadphoneTuningFolder()
        {
            // Ends with the separator, so callers can append a file name directly.
            return Path.Combine(DataFolder, "Tuning", "Headphone") + Path.DirectorySeparatorChar;
        }

        public static string GetRuntimeXmlFile(EndpointFormFactor formFactor)
        {
            // Creates the data folder first, which does nothing when it already exists, so the
            // runtime file can be written. For Speakers the name is Runtime_Speakers.xml.
            Directory.CreateDirectory(DataFolder);
            return Path.Combine(DataFolder, $"Runtime_{formFactor}.xml");
        }

        public static int[] ConvertStringToIntArray(string values)
        {
            // Empty entries are dropped, so "1,,-2" gives [1, -2]. An entry that is not a whole
            // number throws FormatException, and null input throws.
            return values.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => int.Parse(t, CultureInfo.InvariantCulture)).ToArray();
        }

        public static uint[] ConvertStringToUIntArray(string values)
        {
            // Works as above, except that a negative entry throws OverflowException.
            return values.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => uint.Parse(t, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// "name:v,v;name:v,v" gives name to "v,v" for each part.
        /// </summary>
        public static Dictionary<string, string> SplitGains(string gains)
        {
            var result = new Dictionary<string, string>();
            foreach (var part in gains.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Splitting into at most two parts keeps any further colons in the value. A part
                // with no colon has no second element and throws IndexOutOfRangeException.
                var nameValue = part.Split(new char[] { ':' }, 2);
                // "a:1,2; b:3" maps a to "1,2" and b to "3", and a repeated name keeps its last
                // value.
                result[nameValue[0].Trim()] = nameValue[1].Trim();
            }
            return result;
        }
    }

    /// <summary>
    /// A profile's full name is its main profile, followed by '_' and the sub-profile when it has one.
    /// </summary>
    internal class ProfNameUtil
    {
        public ProfNameUtil(string mainName, string subName)
        {
            MainName = mainName;
            // An empty sub-name becomes null, so HasSubProfile is false and FullName is the main
            // name alone.
            SubName = String.IsNullOrEmpty(subName) ? null : subName;
        }

        public ProfNameUtil(string fullName)
        {
            // Splits at the first underscore: game_shooter gives game and shooter, and a_b_c gives
            // a and b_c. A trailing underscore leaves an empty sub-name, not null, so
            // HasSubProfile is true.
            var index = fullName.IndexOf('_');
            MainName = index < 0 ? fullName : fullName.Substring(0, index);
            SubName = index < 0 ? null : fullName.Substring(index + 1);
        }

        public string MainName { get; private set; }
        public string SubName { get; private set; }
        public bool HasSubProfile => SubName != null;
        public string FullName => HasSubProfile ? $"{MainName}_{SubName}" : MainName;
    }

    internal static class ETWLogger
    {
        public static void LOG_INFO(string message)
        {
            Trace.TraceInformation(message);
        }

        public static void LOG_ERROR(string message)
        {
            Trace.TraceError(message);
        }
    }
}
