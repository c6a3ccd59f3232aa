using System.Collections.Generic;

namespace COM.XmlOperate
{
    public class IniOperate
    {
        /// <summary>
        /// The value of the first "key=value" line for key, or "" when there is none.
        /// </summary>
        public static string GetContentStr(List<string> lstContent, string key)
        {
            foreach (string line in lstContent)
            {
                int index = line.IndexOf('=');
                if (index > 0 && line.Substring(0, index).Trim() == key)
                {
                    return line.Substring(index + 1);
                }
            }
            return "";
        }
    }
}
