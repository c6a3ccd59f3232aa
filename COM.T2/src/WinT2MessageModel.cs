using System;
using System.Collections.Generic;
using System.Data;

namespace COM.Model.TradeModel
{
    /// <summary>
    /// One command shown in the T2 message window: what was sent, when, and the reply.
    /// </summary>
    public class WinT2MessageModel
    {
        public int FuncID { get; set; }
        public string FuncName { get; set; }
        public List<string> LstPara { get; set; }
        public List<object> LstValue { get; set; }
        public DateTime SendTime { get; set; }
        public DataTable DtResult { get; set; }
    }
}
