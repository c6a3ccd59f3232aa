using System.Collections.Generic;
using System.Data;
using System.Linq;
using COM.Model;
using HSUCF.Communication;
using HSUCF.WPF.Core;

namespace Tests
{
    /// <summary>
    /// Plays the exchange back end behind the T2 link: records the request and answers with the
    /// reply the test gives, or throws the test's T2Exception.
    /// </summary>
    internal class BackEnd
    {
        public int FuncId;
        public List<KeyValuePair<string, object>> Request;
        public DataTable Reply;
        public T2Exception Error;

        public static BackEnd Start(DataTable reply)
        {
            GlobalData.UserId = "U01";
            GlobalData.SecretPwd = "pwd123";
            BackEnd backEnd = new BackEnd() { Reply = reply };
            UcfContext.T2.BackEnd = backEnd.Answer;
            return backEnd;
        }

        /// <summary>
        /// A reply table with the given comma-separated columns and, when values are given, one row.
        /// </summary>
        public static DataTable Table(string columns, params object[] row)
        {
            DataTable dt = new DataTable();
            foreach (string column in columns.Split(','))
            {
                dt.Columns.Add(column);
            }
            if (row.Length > 0)
            {
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// The request as name, value, name, value...
        /// </summary>
        public object[] Sent()
        {
            return Request.SelectMany(p => new object[] { p.Key, p.Value }).ToArray();
        }

        private DataTable Answer(int funcid, IList<KeyValuePair<string, object>> request)
        {
            FuncId = funcid;
            Request = request.ToList();
            if (Error != null)
            {
                throw Error;
            }
            return Reply;
        }
    }
}
