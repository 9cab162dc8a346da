using System;
using System.IO;

namespace FlexTimeTrace
{
    // Reads values from an ini file ([Section] and Key=Value lines).
    public static class PrivateProfile
    {
        // FlexTime.ini in the program's own folder
        public static string IniFileFullname()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FlexTime.ini");
        }

        // Returns iDefault when the file is missing, 0 when the key is missing or not a number, else the value.
        public static int GetIniFileInt(string sFile, string sSection, string sKey, int iDefault)
        {
            if (!File.Exists(sFile))
            {
                return iDefault;
            }

            bool bInSection = false;
            foreach (string sRawLine in File.ReadAllLines(sFile))
            {
                string sLine = sRawLine.Trim();
                if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                {
                    bInSection = string.Equals(sLine.Substring(1, sLine.Length - 2).Trim(), sSection, StringComparison.OrdinalIgnoreCase);
                    continue;
                }

                int iEquals = sLine.IndexOf('=');
                if (bInSection && iEquals > 0 && string.Equals(sLine.Substring(0, iEquals).Trim(), sKey, StringComparison.OrdinalIgnoreCase))
                {
                    int iValue;
                    return int.TryParse(sLine.Substring(iEquals + 1).Trim(), out iValue) ? iValue : 0;
                }
            }

            // Key not found
            return 0;
        }
    }
}
