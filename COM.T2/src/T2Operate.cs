using System.Collections.Generic;
using System.Data;
using HSUCF.Communication;
using HSUCF.WPF.Core;

namespace COM.T2
{
    /// <summary>
    /// Sends one T2 function the way T2Func's calls do: check the link, take a message, set
    /// SystemNo to 2, log, send, and release the message in finally. A T2Exception, and a closed
    /// link, are handed back through ex.
    /// </summary>
    public class T2Operate
    {
        private const string T2Disconnect = "T2连接已断开";

        /// <summary>
        /// Hands the request over; the rows arrive later through the callback.
        /// </summary>
        public static void AsyncSendT2(int funcId, string funcName, List<string> listPara, List<object> listValue, OnReceivedDataTableDelegate callback, ref T2Exception ex, List<string> listType)
        {
            if (!UcfContext.T2.Connected)
            {
                ex = new T2Exception(T2Disconnect);
                return;
            }
            IT2ESBMessage t2esb = null;
            try
            {
                t2esb = UcfContext.T2.GetT2Esbmsg(funcId);
                t2esb.SystemNo = 2;
                UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcId, funcName, listPara, listValue));
                UcfContext.T2.AsyncGetDataTable(t2esb, callback, listPara, listValue, listType);
            }
            catch (T2Exception e)
            {
                UcfContext.LogError(e.ToString());
                ex = e;
            }
            finally
            {
                UcfContext.T2.ReleaseT2Esbmsg(t2esb);
            }
        }

        /// <summary>
        /// Waits up to timeout milliseconds and returns the reply table, or null on failure; then
        /// errorInfo holds the failure text.
        /// </summary>
        public static DataTable SyncSendT2(int funcId, string funcName, List<string> listPara, List<object> listValue, ref T2Exception ex, ref string errorInfo, List<string> listType, int timeout)
        {
            DataTable dt = null;
            if (!UcfContext.T2.Connected)
            {
                ex = new T2Exception(T2Disconnect);
                errorInfo = ex.ErrorInfo;
                return dt;
            }
            IT2ESBMessage t2esb = null;
            try
            {
                t2esb = UcfContext.T2.GetT2Esbmsg(funcId);
                t2esb.SystemNo = 2;
                UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcId, funcName, listPara, listValue));
                dt = UcfContext.T2.GetDataTable(t2esb, listPara, listValue, listType, timeout);
            }
            catch (T2Exception e)
            {
                UcfContext.LogError(e.ToString());
                ex = e;
                errorInfo = e.ErrorInfo;
            }
            finally
            {
                UcfContext.T2.ReleaseT2Esbmsg(t2esb);
            }
            return dt;
        }
    }
}
