using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace COM.XmlOperate
{
    /// <summary>
    /// Parameter names and function numbers of the T2 functions, read from T2FuncPara.xml in the
    /// program's folder. Each Function entry has a key, the function number it sends and its
    /// parameter names in the order of the values.
    /// </summary>
    public class T2FuncPara
    {
        private static readonly XElement root = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "T2FuncPara.xml"));

        public static List<string> GetT2Para(int funcid)
        {
            XElement function = FindFunction(funcid);
            if (function == null)
            {
                return new List<string>();
            }
            return function.Elements("Para").Select(p => p.Value).ToList();
        }

        /// <summary>
        /// The function number of the entry; a key without an entry is returned as it is.
        /// </summary>
        public static int GetT2FunctionID(int key)
        {
            XElement function = FindFunction(key);
            if (function == null)
            {
                return key;
            }
            return (int)function.Attribute("funcid");
        }

        private static XElement FindFunction(int key)
        {
            return root.Elements("Function").FirstOrDefault(f => (int)f.Attribute("key") == key);
        }
    }
}
