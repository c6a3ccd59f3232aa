using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Privirio.SpotSale.CtrlContent
{
    public class CNResource
    {
        /// <summary>
        /// The reply texts of the submits, one "key=value" a line, from T2Return.ini in the
        /// program's folder; read with COM.XmlOperate.IniOperate.GetContentStr.
        /// </summary>
        public static List<string> LstT2Return = new List<string>(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "T2Return.ini"), Encoding.UTF8));
    }
}
