/*
 * Builds and sends requests to the exchange back end over the shared UcfContext.T2 connection,
 * using positional value lists that must line up with the names that T2FuncPara returns for each
 * function id. Query methods return as soon as the request is queued. Submit methods read one
 * reply row and turn it into a bool plus a text assembled from IniOperate resource keys or
 * PrivirioConfig messages. SubmitDeliver is the only submit that goes through the asynchronous
 * path. It blocks on the static deliverAre event until GetDeliverDT stores the reply in dtDeliver,
 * so those two fields are state shared by every delivery call. HideSecret gives a masked copy of a
 * value list for logging. GetPointNumber is a standalone decimal helper that none of these methods
 * call.
 */
using HSUCF.Communication;
using COM.T2;
using COM.XmlOperate;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows;
using COM.Model;


namespace Galriro.SpotSale.T2
{
    /// <summary>
    /// Static front end for the exchange back end. Every method follows the same steps: check the
    /// connection, fetch the parameter names for the function id, build the values in the same
    /// order, record the command, take a message, set SystemNo to 2, log, send, and release the
    /// message in finally. Query methods are asynchronous. Their true return only means the request
    /// was handed over, and the rows arrive later through the callback. Submit methods wait for the
    /// reply and turn its first row into a readable message through the out parameter.
    /// </summary>
    public  class T2Func
    {
       /// <summary>
       /// Shared by every SubmitDeliver call. GetDeliverDT sets it and SubmitDeliver waits on it.
       /// Being an AutoResetEvent, it releases one waiter and then resets itself.
       /// </summary>
       private static AutoResetEvent deliverAre = new AutoResetEvent(false);
       /// <summary>
       /// Slot where GetDeliverDT leaves the delivery reply for the waiting SubmitDeliver. It holds
       /// only one table, so only one delivery submission should be waiting at a time.
       /// </summary>
       private static DataTable dtDeliver;


        /// <summary>
        /// Counts the characters after the first '.' in the decimal's invariant string form. Trailing
        /// zeros kept in the decimal's scale are counted: 12.50m gives "12.50", so 5 - 2 - 1 = 2.
        /// </summary>
        public static int GetPointNumber(decimal tmp)
        {
            // The invariant culture always writes '.' as the decimal separator.
            string tmpStr = tmp.ToString(CultureInfo.InvariantCulture);
            // A value without a point, such as 100m, has no decimal places and gives 0.
            return tmpStr.IndexOf(".") < 0 ? 0 : tmpStr.Length - tmpStr.IndexOf(".") - 1;
        }

        /// <summary>
        /// 日志用参数列表，交易密码以掩码代替
        /// </summary>
        private static List<object> HideSecret(List<object> lsParaData)
        {
            // Read once per call, so the mask follows whatever password GlobalData holds at that
            // moment.
            object secret = GlobalData.SecretPwd;
            // Builds a new list instead of editing the one passed in, because callers send that
            // same list right after logging and it must still hold the real password.
            List<object> lsLog = new List<object>();
            foreach (object item in lsParaData)
            {
                // The comparison is by value against every item, not by position. Any parameter
                // equal to the password text is masked as well. A null or empty password masks
                // nothing. Items of another type, such as chars or numbers, never equal a string
                // password.
                if (secret != null && !string.Empty.Equals(secret) && secret.Equals(item))
                {
                    // Always six asterisks, whatever the password is, so the length of the real
                    // value cannot be read from the log.
                    lsLog.Add("******");
                }
                else
                {
                    // Items that do not match are added as the same objects and in their original
                    // order, so the masked list still pairs with the parameter names by position.
                    lsLog.Add(item);
                }
            }
            // The result always has as many items as the input. An empty input gives an empty
            // list.
            return lsLog;
        }

        #region Common
        /// <summary>
        ///                  仓单查询接口
        /// </summary>
        /// <param name="code">商品编码</param>
        /// <param name="direction">买卖方向</param>
        /// <param name="postion">定位串</param>
        /// <param name="Callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryReceipt(string code, int direction, int postion, OnReceivedDataTableDelegate Callback)
        {
            // Starts as true and is cleared only by a caught exception or a lost connection. True
            // therefore means the request reached AsyncGetDataTable without throwing.
            bool RetValue = true;
            // Checked before anything is built, so while disconnected nothing is recorded with
            // AddCMDInfo and nothing is logged.
            if (UcfContext.T2.Connected)
            {
                // Stays null until GetT2Esbmsg returns. If taking the message throws, the finally
                // block passes null to ReleaseT2Esbmsg.
                IT2ESBMessage t2esb = null;
                // The same id keys the parameter name lookup, the command record, the message and
                // the log line below.
                int funcid = T2FuncCons.QueryReceipt;
                // The values below must stay in the same order and count as these names, because
                // they are paired by position.
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Five values: user id, code, direction, the postion argument, and a fixed 10 as
                // the last item.
                List<object> lsParaData = new List<object>() { 
                GlobalData.UserId, 
                code, 
                direction, 
                postion, 
                10};
                // Records the command and its values before sending. The submit methods later
                // attach the reply with ChangeCMDDateTable.
                T2Helper.AddCMDInfo(funcid, "仓单查询", lsPara, lsParaData);
                // The try covers only taking, logging and sending. An exception from GetT2Para or
                // AddCMDInfo above is not caught here and reaches the caller.
                try
                {
                    // Taken inside the try, so a failure to obtain the message is caught like a
                    // send failure and still reaches the finally block.
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    // Every call in this class sets SystemNo to 2 before sending.
                    t2esb.SystemNo = 2;
                    // Written before the send, so a request that fails to send still appears in
                    // the info log, followed by the error entry.
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryReceipt", lsPara, lsParaData));
                    // Returns once the request is queued. Exceptions caught below come only from
                    // building or sending, never from the reply.
                    UcfContext.T2.AsyncGetDataTable(t2esb, Callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    // A send failure is only logged. The caller sees it only as a false return,
                    // and the callback is not invoked by this method.
                    UcfContext.LogError(e.ToString());
                    // Both catch blocks act the same. C# requires the narrower T2Exception to be
                    // listed before Exception.
                    RetValue = false;
                }
                catch (Exception e)
                {
                    // Any other exception type gets the same treatment, so no exception from the
                    // send escapes this method.
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Runs on success and on failure alike, so each message taken above is handed
                    // back exactly once.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Nothing is sent while disconnected, and the callback is not invoked.
                RetValue = false;
            }
            // A true result does not mean Callback has run. Callers must not expect the rows to be
            // available when this returns.
            return RetValue;
        }

        /// <summary>
        ///                  按仓单查询可分割数量
        /// </summary>
        /// <param name="code">商品编码</param>
        /// <param name="Callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryWhreceiptToStockAmount(string code, string receiptNo, string receiptNum, OnReceivedDataTableDelegate Callback)
        {
            // Same flag rule as QueryReceipt: only a caught exception or a lost connection makes
            // it false.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                // This id is used for the name lookup, the record, the message and the log, so all
                // four refer to the same function.
                int funcid = T2FuncCons.QueryWhreceiptToStockAmount;
                // Four values are built below, and the names returned here must line up with them
                // one to one.
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The receipt number and receipt quantity are passed on as strings, unchanged.
                List<object> lsParaData = new List<object>() { 
                GlobalData.UserId, 
                code, 
                receiptNo, 
                receiptNum};
                
                // Recorded before the try, so the command is kept even when the send fails.
                T2Helper.AddCMDInfo(funcid, "根据仓单查询可份额化数量", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryWhreceiptToStockAmount", lsPara, lsParaData));
                    // No page size or position is sent, unlike QueryReceipt, so the reply rows
                    // come back in one callback as the back end returns them.
                    UcfContext.T2.AsyncGetDataTable(t2esb, Callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // The caller only sees false. The exception detail goes to the error log and
                    // nowhere else.
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Also reached when GetT2Esbmsg threw, in which case t2esb is still null here.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Disconnected: nothing was recorded or sent.
                RetValue = false;
            }
            return RetValue;
        }
        #endregion

        #region 融资
        #region 融资成交查询
        /// <summary>
        /// 融资成交查询
        /// </summary>
        /// <param name="start">起始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryFinance(string start,string end, OnReceivedDataTableDelegate callback)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                // Picks the function id. The value list below is shaped for this id alone.
                int funcid =T2FuncCons.QueryFinance;
                // Names are fetched per call, so a change to the parameter configuration takes
                // effect on the next call without a restart of this class.
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Only the time range varies. The remaining two values are fixed for every call.
                List<object> lsParaData = new List<object>() { start, end, 1, 50 };
                // Unlike most methods here, the value list does not start with the user id. start
                // is the first value.
                T2Helper.AddCMDInfo(funcid, "融资成交信息查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryFinance", lsPara, lsParaData));
                    // callback receives the rows. A true return says nothing about whether any
                    // rows fall inside the start to end range.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // Failure is reported only as false.
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Runs after either catch block and after a clean send.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // No record and no log line are written on this path.
                RetValue = false;
            }
            // True only when the request was queued without an exception.
            return RetValue;
        }
        #endregion 

        #region 融资评估
        /// <summary>
        /// 融资评估
        /// </summary>
        /// <param name="code">融资商品</param>
        /// <param name="price">商品估价</param>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool FinanceEvaluate(string code, decimal price, OnReceivedDataTableDelegate callback)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid =T2FuncCons.FinanceEvaluate;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The currency is always sent as "CNY".
                List<object> lsParaData = new List<object>() { GlobalData.UserId, "CNY",code, price };
                // price is sent as the decimal given, without scaling. FinanceMatch, by contrast,
                // multiplies its amounts by 100.
                T2Helper.AddCMDInfo(funcid, "融资评估", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "FinanceEvaluate", lsPara, lsParaData));
                    // The evaluation result reaches callback later and is not reflected in the
                    // return value.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // Marks the send as failed. callback is not invoked for this request by this
                    // method.
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Handed back on every path inside the connected branch.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Disconnected: no request, no record.
                RetValue = false;
            }
            return RetValue;
        }
        #endregion 

        #region 融资匹配
        /// <summary>
        /// 融资匹配
        /// </summary>
        /// <param name="amount">金额(元)</param>
        /// <param name="days">融资天数</param>
        /// <param name="freeAmount">允许缺口金额</param>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool FinanceMatch(decimal amount, string days, decimal freeAmount, OnReceivedDataTableDelegate callback)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid =T2FuncCons.FinanceMatch;
                // The scaled values are computed while the list below is built, outside the try.
                // An OverflowException from multiplying an extreme decimal by 100 therefore
                // reaches the caller instead of being caught.
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Both money values are multiplied by 100 before sending. For example, amount
                // 1234.56 becomes 123456, and freeAmount 0.5 becomes 50. The days value goes out
                // as the given string.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, amount * 100, days, "CNY", freeAmount * 100 };
                // The record holds the scaled values. An amount of 12.3 appears as 1230.0, because
                // decimal multiplication keeps the scale of 12.3.
                T2Helper.AddCMDInfo(funcid, "融资匹配", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "FinanceMatch", lsPara, lsParaData));
                    // The match result arrives through callback. This method keeps nothing from
                    // it.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // Send failure gives false, and the details go to the error log.
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released on success and failure alike.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Disconnected: nothing is built beyond this point.
                RetValue = false;
            }
            return RetValue;
        }
        #endregion

        #region 取消融资匹配
        /// <summary>
        /// 取消融资匹配
        /// </summary>
        /// <param name="batchNo">融资批次号</param>
        /// <param name="Callback">回调函数</param>
        /// <returns></returns>
        public static bool CancelFinanceMatch(string batchNo, OnReceivedDataTableDelegate Callback)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid =T2FuncCons.FinanceMatchCancel;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // A single value, the batch number. No user id is sent with this request.
                List<object> lsParaData = new List<object>() {batchNo };
                // Recorded before sending, like the query methods. No reply table is attached
                // later, because this method never sees the reply.
                T2Helper.AddCMDInfo(funcid, "融资匹配取消", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "CancelFinanceMatch", lsPara, lsParaData));
                    // Goes through the asynchronous path like the queries, so the outcome of the
                    // cancellation reaches Callback, not the return value.
                    UcfContext.T2.AsyncGetDataTable(t2esb, Callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // False here means the cancellation request was not handed over.
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released whether or not the send succeeded.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Disconnected: no cancellation request exists to track.
                RetValue = false;
            }
            return RetValue;
        }
        #endregion

        #region 融资下单
        /// <summary>
        /// Synchronous financing order. It returns true only when the first reply row reports
        /// success, and result then carries the financing batch number. In every other case result
        /// holds the back end text, the exception text, or a configured message.
        /// </summary>
        public static bool SaveFinanceOrder(string days, decimal balance, decimal financerBalance, decimal tradeBalance, string rate, string settleAccount, string moneyType, string srcSys, string operaType, string goodNo, string name, string fromMarket, decimal price, decimal amount, string tradeAccount, string batchNo, out string result)
        {
            // Starts false and becomes true only at the end of the success branch, so every catch
            // path and the disconnected path return false.
            bool retValue = false;

            // Read before the connection check because the final log line after the if needs it on
            // both paths.
            int funcid =T2FuncCons.SaveFinanceOrder;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                // Must yield seventeen names in the same order as the values below.
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Seventeen values, starting with the user id. Their order must match the names
                // from GetT2Para.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, days, balance, financerBalance, tradeBalance, rate,
                settleAccount, moneyType, srcSys, operaType, goodNo, name, fromMarket, price, amount, tradeAccount,batchNo };
                // Recorded before sending. ChangeCMDDateTable in finally later attaches the reply
                // table under the same function id.
                T2Helper.AddCMDInfo(funcid, "融资下单", lsPara, lsParaData);
                // Declared outside the try so the finally block can attach whatever arrived, or
                // null.
                DataTable dt = null;
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "SaveFinanceOrder", lsPara, lsParaData));
                    // Blocking call with 10000 passed as its wait argument. Only the first row of
                    // the reply is read.
                    dt = UcfContext.T2.GetDataTable(t2esb, lsPara, lsParaData, null, 10000);
                    // A null table and a table with no rows both take the configured "no data"
                    // branch.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Further rows in the reply are ignored.
                        DataRow row = dt.Rows[0];

                        // A reply without an error_no column counts as success, as does error_no
                        // "0". Any other value, including an empty one, is a failure.
                        if (!row.Table.Columns.Contains("error_no") || row["error_no"].ToString() == "0")
                        {
                            // Adds the finance_batch_no value to a configured prefix. If the reply
                            // has no such column, the DataRow indexer throws and the general catch
                            // returns the exception text with false.
                            result =IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "FinanceReturn") + row["finance_batch_no"];
                            // Set last, after result, so an exception while building result can
                            // never leave true behind.
                            retValue = true;
                        }
                        else
                        {
                            // On failure this function reads the "message" column.
                            result = row["message"].ToString();
                        }
                    }
                    else
                    {
                        // An empty or null reply gives the configured "no data" text and a false
                        // return.
                        result = PrivirioConfig.T2ReturnNull;
                    }
                }
                catch (T2Exception e)
                {
                    // dt is null if the exception came from the send, or holds the reply if it
                    // came from reading a column. Either way the finally block attaches it.
                    UcfContext.LogError(e.ToString());
                    // Back end exceptions report their ErrorInfo. Other exceptions report their
                    // full text, including the stack trace.
                    result = (e.ErrorInfo);
                }
                catch (Exception e)
                {
                    // Covers failures such as a missing reply column as well as non-T2 errors from
                    // the send.
                    UcfContext.LogError(e.ToString());
                    result = (e.ToString());
                }
                finally
                {
                    // Uses the constant instead of the local funcid. Both hold the same value in
                    // this method.
                    T2Helper.ChangeCMDDateTable(T2FuncCons.SaveFinanceOrder, dt);

                    // Released after the reply table is attached, on every path through the try.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // No request is sent while disconnected.
                result = PrivirioConfig.T2Disconnect;
                // Already false from its initial value. Set again so this branch states both
                // outputs.
                retValue = false;
            }
            // One line per submission, such as "<funcid>---True--<message>".
            UcfContext.LogInfo(string.Format("{0}---{1}--{2}", funcid, retValue, result));
            // True only for a reply row that passed the error_no check.
            return retValue;
        }
        #endregion
        #endregion

        #region 去银异化
        /// <summary>
        /// 查询账户资金
        /// </summary>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryAsset(OnReceivedDataTableDelegate callback, string goodMode)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                // The id used for the name lookup, record, message and log.
                int funcid =T2FuncCons.QueryAsset;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The password is part of the request, so only the masked copy from HideSecret
                // goes to the log.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, GlobalData.SecretPwd, '7',goodMode};
                // The trade mode here is the char '7', not the string "7" that the submit methods
                // send, so the two reach the back end as different types.
                T2Helper.AddCMDInfo(funcid, "资金查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    // Logs the masked copy while the unmasked list is sent on the next line.
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryAsset", lsPara, HideSecret(lsParaData)));
                    // callback gets the reply rows for the given goodMode. The return value covers
                    // only the hand-over.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // False tells the caller the request was never queued.
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released on every path once the connection check passed.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Disconnected: the password is not read into any list on this path.
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 查询持仓
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryHold(string mode, OnReceivedDataTableDelegate callback, int postionInt = 0)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid = T2FuncCons.QueryHold;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The page size comes from T2Data.OnceQueryAmount. postionInt is passed through as
                // given and defaults to 0.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, mode, T2Data.OnceQueryAmount, postionInt };
                // The method keeps no paging state. To read further rows, a caller passes another
                // postionInt on a new call.
                T2Helper.AddCMDInfo(funcid, "持仓查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryHold", lsPara, lsParaData));
                    // Rows for this page arrive through callback.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // The failure is seen only as false.
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released whether or not the send threw.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 查询是否能申购
        /// </summary>
        /// <param name="code"></param>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryCanApply(string code, OnReceivedDataTableDelegate callback)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid = T2FuncCons.QueryCanApply;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Only the product code varies. The trailing 1 is the same on every call.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, code, 1 };
                // The recorded label is the same one GetGoodsInfo uses, so the two commands differ
                // in the record only by function id.
                T2Helper.AddCMDInfo(funcid, "市场查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryCanApply", lsPara, lsParaData));
                    // The answer on whether the product can be applied for reaches callback, not
                    // the return value.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released after the send or after a caught failure.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 查询申购
        /// </summary>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryApply(OnReceivedDataTableDelegate callback)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                // The function id is QueryCancelApply, the same one QueryCanCancelApply uses, and
                // it is sent with the same three values.
                int funcid =T2FuncCons.QueryCancelApply;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Fixed values are placed between the user id and the page size. The order must
                // match the parameter names.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, 1, T2Data.OnceQueryAmount };
                T2Helper.AddCMDInfo(funcid, "持仓查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryApply", lsPara, lsParaData));
                    // Rows arrive through callback later.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released on every path inside the connected branch.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 当日委托查询
        /// </summary>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryTodayOrder(OnReceivedDataTableDelegate callback, string goodMode = "", int postionInt = 0)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid = T2FuncCons.QueryTodayOrder;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // An empty goodMode is sent as an empty string, not left out.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, T2Data.OnceQueryAmount,goodMode, postionInt};
                // With the default arguments, the request carries an empty goodMode and position
                // 0.
                T2Helper.AddCMDInfo(funcid, "当日委托查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryTodayOrder", lsPara, lsParaData));
                    // Each call asks for at most T2Data.OnceQueryAmount rows from postionInt
                    // onward, as read when the list was built.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // Send failure gives false, and callback is not invoked by this method.
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released after the send or after a caught failure.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 申购撤单查询
        /// </summary>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryCanCancelApply(OnReceivedDataTableDelegate callback)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid =T2FuncCons.QueryCancelApply;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                List<object> lsParaData = new List<object>() { GlobalData.UserId, 1, T2Data.OnceQueryAmount };
                // Recorded under its own label, although the function id and values match
                // QueryApply.
                T2Helper.AddCMDInfo(funcid, "申购撤单查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryCanCancelApply", lsPara, lsParaData));
                    // Rows arrive through callback later.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released on every path inside the connected branch.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }
            return RetValue;
        }

        /// <summary>
        /// 当日成交查询
        /// </summary>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryTodayDeal(OnReceivedDataTableDelegate callback)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid =T2FuncCons.QueryTodayDeal;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The last value is fixed at 0, so every call asks from the same starting point.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, T2Data.OnceQueryAmount,0 };
                // The method takes only a callback, so every request it sends is the same apart
                // from the current user id and page size.
                T2Helper.AddCMDInfo(funcid, "当日成交查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryTodayDeal", lsPara, lsParaData));
                    // The day's deal rows arrive through callback.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released after the send or after a caught failure.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 委托商品信息查询
        /// </summary>
        /// <param name="tradeAccount"></param>
        /// <param name="code"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool QueryInfo(string tradeAccount, string code, OnReceivedDataTableDelegate callback,string goosMode = "")
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid = T2FuncCons.QueryInfo;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // goosMode defaults to an empty string and is always sent as the fourth value.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, tradeAccount, code,goosMode };
                T2Helper.AddCMDInfo(funcid, "委托商品信息查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryInfo", lsPara, lsParaData));
                    // The product information rows arrive through callback.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released on every path inside the connected branch.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }
            return RetValue;
        }

        /// <summary>
        /// 查询数量上限
        /// </summary>
        /// <param name="code"></param>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryDirectPlace(string code, OnReceivedDataTableDelegate callback, string tradeAccount = "")
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                // This method sends the QueryConfirmAddition function id, whose name differs from
                // the method's own.
                int funcid =T2FuncCons.QueryConfirmAddition;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The string "0" is fixed. An empty tradeAccount is sent as an empty string.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, "0", code, tradeAccount };
                T2Helper.AddCMDInfo(funcid, "增发配售查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryDirectPlace", lsPara, lsParaData));
                    // The quantity limit rows arrive through callback.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released after the send or after a caught failure.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 历史成交查询
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        public static bool QueryHistoryDeal(string begin, string end, OnReceivedDataTableDelegate callback, string goodMode = "7", int postionInt = 0)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid =T2FuncCons.QueryHistoryDeal;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The defaults are goodMode "7" and postionInt 0. The fixed 0 and 1 sit between
                // the date range and the page size.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, begin, end, 0,1, T2Data.OnceQueryAmount ,goodMode,postionInt};
                // begin and end go out as the strings given. No date format or ordering is checked
                // here.
                T2Helper.AddCMDInfo(funcid, "历史成交查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryHistoryDeal", lsPara, lsParaData));
                    // callback receives the historical deal rows for this page.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released on every path inside the connected branch.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 查询获配信息
        /// </summary>
        /// <returns></returns>
        public static bool QueryMatch(int begin, int end, OnReceivedDataTableDelegate callback)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid =T2FuncCons.QueryMatch;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // begin and end are ints here, unlike the string dates used in the other range
                // queries.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, begin, end, T2Data.OnceQueryAmount };
                // Recorded with the int bounds as given. Nothing checks that begin is not greater
                // than end.
                T2Helper.AddCMDInfo(funcid, "商品配号查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryMatch", lsPara, lsParaData));
                    // The allotment rows arrive through callback.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released after the send or after a caught failure.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 查询中签
        /// </summary>
        /// <returns></returns>
        public static bool QueryLuck(int begin, int end, OnReceivedDataTableDelegate callback)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid =T2FuncCons.QueryLuck;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Same layout as QueryMatch: user id, begin, end, then page size.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, begin, end, T2Data.OnceQueryAmount };
                T2Helper.AddCMDInfo(funcid, "中签查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryLuck", lsPara, lsParaData));
                    // The winning rows arrive through callback.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released on every path inside the connected branch.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 查询交收
        /// </summary>
        /// <returns></returns>
        public static bool QueryDelivery(string code, string begin, string end, string mode, OnReceivedDataTableDelegate callback, int postionInt = 0)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid =T2FuncCons.QueryDelivery;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The page size sits between the date range and mode. postionInt is last.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, code, begin, end, T2Data.OnceQueryAmount, mode, postionInt };
                // Seven values are recorded, so the configured names for this id must also number
                // seven and follow the same order.
                T2Helper.AddCMDInfo(funcid, "交收查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryDelivery", lsPara, lsParaData));
                    // The delivery rows for code and mode within begin to end arrive through
                    // callback.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released after the send or after a caught failure.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// 撤单查询
        /// </summary>
        /// <returns></returns>
        public static bool QueryCancel(OnReceivedDataTableDelegate callback, string goodMode = "", int postionInt = 0)
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                int funcid =T2FuncCons.QueryCancelOrder;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Same value layout as QueryTodayOrder, with the QueryCancelOrder function id
                // instead.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, T2Data.OnceQueryAmount,goodMode, postionInt };
                T2Helper.AddCMDInfo(funcid, "撤单查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "QueryCancel", lsPara, lsParaData));
                    // Rows of orders that can be cancelled arrive through callback.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released on every path inside the connected branch.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }

            return RetValue;
        }

        /// <summary>
        /// Callback for SubmitDeliver. It stores the reply first and signals afterwards, so the
        /// waiting thread always sees the table.
        /// </summary>
        private static void GetDeliverDT(IT2ESBMessage t2esb, DataTable dt)
        {
            // Overwrites any earlier table. A reply that comes after its SubmitDeliver has timed
            // out still lands here and stays until the next reply.
            dtDeliver=dt;
            // If no thread is waiting, the event stays signaled until the Reset in the next
            // SubmitDeliver clears it.
            deliverAre.Set();
        }

        /// <summary>
        /// 交收申请操作【下单】
        /// </summary>
        /// <param name="tradeAccount">交易子帐户</param>
        /// <param name="code">产品编号</param>
        /// <param name="amount">数量</param>
        /// <param name="date">交收日期</param>
        /// <param name="memo">摘要说明</param>
        /// <param name="result">返回交收操作结果</param>
        /// <returns></returns>
        public static bool SubmitDeliver(string tradeAccount, string code, decimal amount, string date, string memo, out string result)
        {
            // Becomes true only for status "1". Every other status, a timeout, an exception or a
            // disconnect returns false.
            bool retValue = false;

            // Read before the connection check because the closing log line uses it on both paths.
            int funcid =T2FuncCons.SubmitDeliver;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Six values: amount is sent as the decimal given, and date and memo as plain
                // strings.
                List<object> lsParaData = new List<object>() { GlobalData.UserId,tradeAccount, code, amount, date, memo };
                T2Helper.AddCMDInfo(funcid, "交收操作", lsPara, lsParaData);
                // Stays null unless WaitOne succeeds, so a timeout is handled by the T2ReturnNull
                // branch below.
                DataTable dt = null;
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;

                    // Logged before Reset and the send, so the info line appears even if the wait
                    // later times out.
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "SubmitDeliver", lsPara, lsParaData));
                    // Clears the signal of a reply that came after an earlier call stopped waiting.
                    deliverAre.Reset();
                    // GetDeliverDT is registered instead of a caller callback. The reply is picked
                    // up from dtDeliver.
                    UcfContext.T2.AsyncGetDataTable(t2esb, GetDeliverDT, lsPara, lsParaData);
                    // Waits up to 10 s for GetDeliverDT; with no reply by then dt stays null.
                    if (deliverAre.WaitOne(10000))
                    {
                        // Copied into a local right after the signal, so the rest of the method
                        // reads this one table even if a later reply overwrites dtDeliver.
                        dt = dtDeliver;
                    }
                    // Covers the timeout case, where dt was never assigned, as well as an empty
                    // reply.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Only the first row decides the outcome. Any further rows are ignored.
                        DataRow row = dt.Rows[0];
                        // Status values: "1" means full success and returns true with
                        // settle_apply_no. "3" gives the partial text but returns false. "2" is a
                        // failure with error_info, or a fixed text when error_info is empty. Any
                        // other status falls back to error_no.
                        if (row.Table.Columns.Contains("status"))
                        {
                            // ToString on a DBNull status gives an empty string, which matches
                            // none of "1", "2" or "3" and falls through to the error_no check.
                            string status = row["status"].ToString();
                            if (status == "1")
                            {
                                // Joins two configured texts with a line break and appends
                                // settle_apply_no. If that column is missing, the indexer throws
                                // and the general catch reports the exception text with false.
                                result = IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "DeliverOk") + "\r\n" +IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "DeliveryReturn") + row["settle_apply_no"];
                                retValue = true;

                            }
                            else if (status == "3")
                            {
                                result =IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "DeliverPartialOk");
                            }
                            else if (status == "2")
                            {
                                // Stated explicitly, although it already holds false from its
                                // initial value.
                                retValue = false;
                                result = row["error_info"].ToString();
                                // Ensures a failed delivery never reports an empty message.
                                if (result == string.Empty)
                                {
                                    result = "交收失败!";
                                }
                            }
                            else if (row["error_no"].ToString() == "0" || row["error_no"].ToString() == "")
                            {
                                // An unrecognized status with error_no "0" or empty gives the
                                // "submitted" text but still returns false.
                                result =IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "DeliverSubmitOk");
                            }
                            else
                            {
                                // Reports error_info as it is, even when empty. Unlike status "2",
                                // no fallback text is used.
                                result = row["error_info"].ToString();
                            }
                        }
                        else
                        {
                            // A reply without a status column is reported through error_info.
                            result = row["error_info"].ToString();
                        }

                    }
                    else
                    {
                        // Reached on a timeout as well as on an empty reply, so both show the same
                        // configured text.
                        result = PrivirioConfig.T2ReturnNull;
                    }
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // The exception can come from the send or from the wait. dt stays null only if
                    // it was thrown before the table was copied.
                    result = (e.ErrorInfo);
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // Also catches failures from reading reply columns that the row lacks.
                    result=(e.ToString());
                }
                finally
                {
                    // Attaches the reply to the recorded command. dt stays null when nothing
                    // arrived or an exception occurred.
                    T2Helper.ChangeCMDDateTable(T2FuncCons.SubmitDeliver, dt);
                    // Released after the reply is attached, whether the wait succeeded or not.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Disconnected: the event and dtDeliver are left untouched.
                result = PrivirioConfig.T2Disconnect;
            }
            // Same "funcid---bool--text" line format as the other submit methods.
            UcfContext.LogInfo(string.Format("{0}---{1}--{2}", funcid, retValue, result));
            // False for every outcome except status "1".
            return retValue;
        }

        /// <summary>
        /// 委托操作【下单】
        /// </summary>
        /// <param name="tradeAccount"></param>
        /// <param name="code"></param>
        /// <param name="amount"></param>
        /// <param name="price"></param>
        /// <param name="entrustProp"></param>
        /// <param name="entrustWay"></param>
        /// <param name="entrustBS"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool SubmitEntrust(string tradeAccount, string code, decimal amount, decimal price, string entrustProp, string entrustWay, string entrustBS, out string result)
        {
            // Becomes true only at the end of the success branch.
            bool retValue = false;

            // Read before the connection check so the closing log line can use it.
            int funcid =T2FuncCons.SubmitEntrust;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Ten values. The fixed "7" and the password come last, and only the masked copy
                // is logged.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, tradeAccount, 
                code, amount, price, entrustProp, entrustWay, entrustBS, "7", GlobalData.SecretPwd };
                T2Helper.AddCMDInfo(funcid, "普通委托", lsPara, lsParaData);
                // Declared outside the try so the finally block can attach it.
                DataTable dt = null;
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "SubmitEntrust", lsPara, HideSecret(lsParaData)));
                     // Blocking call that uses the default wait of GetDataTable.
                     dt = UcfContext.T2.GetDataTable(t2esb, lsPara, lsParaData);
                    // A null table and a table with no rows both take the "no data" branch.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];

                        // A DBNull error_no gives an empty string from ToString, so a missing code
                        // in a present column counts as failure here.
                        if (!row.Table.Columns.Contains("error_no") || row["error_no"].ToString() == "0")
                        {
                            // The success text ends with entrust_no. If that column is missing,
                            // the indexer throws and the general catch returns false with the
                            // exception text.
                            result =IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "EntrustReturn") + row["entrust_no"];
                            retValue = true;
                        }
                        else
                        {
                            // Failures are read from error_info.
                            result = row["error_info"].ToString();
                        }
                    }
                    else
                    {
                        // Configured text for a null or empty reply.
                        result =PrivirioConfig.T2ReturnNull;
                    }
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // Can only be false at this point, because retValue is set to true as the last
                    // step of the success branch.
                    retValue = false;
                    result =(e.ErrorInfo);
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // Covers non-T2 errors, including a missing entrust_no column.
                    retValue = false;
                    result = (e.ToString());
                }
                finally
                {
                    // Attaches the reply table, or null, to the command recorded above.
                    T2Helper.ChangeCMDDateTable(T2FuncCons.SubmitEntrust, dt);

                    // Released after the reply is attached.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                retValue = false;
                // Disconnected: nothing was recorded, logged or sent.
                result = PrivirioConfig.T2Disconnect;
            }
            // One summary line per order attempt.
            UcfContext.LogInfo(string.Format("{0}---{1}--{2}", funcid, retValue, result));
            return retValue;
        }

        /// <summary>
        /// 即期委托
        /// </summary>
        /// <param name="tradeAccount"></param>
        /// <param name="code"></param>
        /// <param name="amount"></param>
        /// <param name="receiptNo"></param>
        /// <param name="receiptNum"></param>
        /// <param name="price"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool SubmitIntimeEntrustFs(string tradeAccount, string code, decimal amount, string receiptNo, string receiptNum,decimal price, out string result)
        {
            // Becomes true only on the success branch.
            bool retValue = false;

            // Read before the connection check so the closing log line can use it.
            int funcid = T2FuncCons.SubmitEntrustFs;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Seven values and no password, so the log line below is written without
                // HideSecret.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, tradeAccount,
                code, amount, receiptNo, receiptNum, price };
                T2Helper.AddCMDInfo(funcid, "即期委托", lsPara, lsParaData);
                // Declared outside the try so the finally block can attach it.
                DataTable dt = null;
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;

                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "SubmitIntimeEntrustFs", lsPara, lsParaData));
                    // Blocks until the reply or the default wait ends.
                    dt = UcfContext.T2.GetDataTable(t2esb, lsPara, lsParaData);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];

                        // Unlike SubmitEntrust, an empty error_no also counts as success here.
                        if (!row.Table.Columns.Contains("error_no") || row["error_no"].ToString() == "" || row["error_no"].ToString() == "0")
                        {
                            // Uses the same EntrustReturn prefix as SubmitEntrust, followed by the
                            // reply's entrust_no.
                            result = IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "EntrustReturn") + row["entrust_no"];
                            retValue = true;
                        }
                        else
                        {
                            // A non-empty error_no other than "0" is a failure, and its error_info
                            // text is returned.
                            result = row["error_info"].ToString();
                        }
                    }
                    else
                    {
                        // Configured text for a null or empty reply.
                        result = PrivirioConfig.T2ReturnNull;
                    }
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    retValue = false;
                    // Reports the back end error text of the exception.
                    result=(e.ErrorInfo);
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    retValue = false;
                    // Full exception text, including the stack trace.
                    result=(e.ToString());
                }
                finally
                {
                    // Attaches the reply, or null, under the SubmitEntrustFs constant.
                    T2Helper.ChangeCMDDateTable(T2FuncCons.SubmitEntrustFs, dt);

                    // Released after the reply is attached.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                retValue = false;
                // Disconnected: no request was sent.
                result = PrivirioConfig.T2Disconnect;
            }
            // One summary line per attempt.
            UcfContext.LogInfo(string.Format("{0}---{1}--{2}", funcid, retValue, result));
            return retValue;
        }

        /// <summary>
        /// 即期委托
        /// </summary>
        /// <param name="tradeAccount"></param>
        /// <param name="code"></param>
        /// <param name="amount"></param>
        /// <param name="price"></param>
        /// <param name="entrustBs"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool SubmitIntimeEntrust(string tradeAccount, string code, decimal amount, decimal price, int entrustBs, out string result)
        {
            // Becomes true only on the success branch.
            bool retValue = false;

            // The function id is a literal, not a T2FuncCons constant. The same value keys the
            // parameter lookup, the record and the ChangeCMDDateTable call in finally.
            int funcid =  305658;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The char '0' and string.Empty fill fixed positions between price and the trade
                // mode. The password is last.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, tradeAccount, code, amount, price, '0', entrustBs, string.Empty, "7", GlobalData.SecretPwd };
                 // The record is made before the try, like in the other submit methods.
                 T2Helper.AddCMDInfo(funcid, "即期委托", lsPara, lsParaData);
                DataTable dt = null;
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    // Masked copy for the log. The unmasked list is what GetDataTable sends.
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "SubmitIntimeEntrust", lsPara, HideSecret(lsParaData)));
                    // Blocks until the reply or the default wait ends.
                    dt = UcfContext.T2.GetDataTable(t2esb, lsPara, lsParaData);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];

                        // Success is error_no "0" or no error_no column. An empty error_no is a
                        // failure here.
                        if (!row.Table.Columns.Contains("error_no") || row["error_no"].ToString() == "0")
                        {
                            // The success text carries entrust_no from the first reply row.
                            result =IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "EntrustReturn") + row["entrust_no"];
                            retValue = true;
                        }
                        else
                        {
                            // The error_info text of the failing row is returned.
                            result = row["error_info"].ToString();
                        }
                    }
                    else
                    {
                        // Configured text for a null or empty reply.
                        result =PrivirioConfig.T2ReturnNull;
                    }
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // retValue keeps its initial false, so the catch blocks need not set it.
                    result=(e.ErrorInfo);
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // Full exception text, including the stack trace.
                    result=(e.ToString());
                }
                finally
                {
                    // Uses the local literal id, because this method has no constant to refer to.
                    T2Helper.ChangeCMDDateTable(funcid, dt);

                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                retValue = false;
                // Disconnected: nothing was recorded or sent.
                result = PrivirioConfig.T2Disconnect;
            }
            // Unlike the other submissions, this logs only the result text, without the function
            // id or return value.
            UcfContext.LogInfo(result);
            // True only when the first reply row passed the error_no check.
            return retValue;
        }

        /// <summary>
        /// 委托撤单操作【下单】
        /// </summary>
        public static bool SubmitCancel(string tradeAccount, string entrustNo, out string result)
        {
            // Becomes true only on the success branch.
            bool retValue = false;

            // Read before the connection check so the closing log line can use it.
            int funcid =T2FuncCons.SubmitCancel;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The password is last, after the fixed "7". The log receives the masked copy.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, tradeAccount, entrustNo, "7", GlobalData.SecretPwd };
                DataTable dt = null;
                // Recorded before the try, so a failed send still leaves the command in the
                // record.
                T2Helper.AddCMDInfo(funcid, "撤单操作", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "SubmitCancel", lsPara, HideSecret(lsParaData)));
                    // Blocks until the reply or the default wait ends.
                    dt =UcfContext.T2.GetDataTable(t2esb, lsPara, lsParaData);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];

                        // Success is error_no "0" or no error_no column.
                        if (!row.Table.Columns.Contains("error_no") || row["error_no"].ToString() == "0")
                        {
                            // Uses the same EntrustReturn prefix as the order methods, followed by
                            // the reply's entrust_no.
                            result =IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "EntrustReturn") + row["entrust_no"];
                            retValue = true;
                        }
                        else
                        {
                            // The error_info text of the failing row is returned.
                            result = row["error_info"].ToString();
                        }

                    }
                    else
                    {
                        // Configured text for a null or empty reply.
                        result = PrivirioConfig.T2ReturnNull;
                    }
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // retValue stays false from its initial value.
                    result = (e.ErrorInfo);
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    result = (e.ToString());
                }
                finally
                {
                    // Attaches the reply, or null, under the SubmitCancel constant.
                    T2Helper.ChangeCMDDateTable(T2FuncCons.SubmitCancel, dt);

                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Disconnected: no cancellation was sent.
                result = PrivirioConfig.T2Disconnect;
            }
            // One summary line per cancellation attempt.
            UcfContext.LogInfo(string.Format("{0}---{1}--{2}", funcid, retValue, result));
            return retValue;
        }

        /// <summary>
        /// 申购操作【下单】
        /// </summary>
        public static bool SubmitApply(string tradeAccount, string code, decimal amount, decimal price, out string result)
        {
            // Becomes true only on the success branch.
            bool retValue = false;

            int funcid =T2FuncCons.SubmitApply;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The fixed int 3 and the string "7" come before the password, which is the last
                // value.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, tradeAccount, code, amount, 
                            price, 3, "7", GlobalData.SecretPwd };
                T2Helper.AddCMDInfo(funcid, "申购操作", lsPara, lsParaData);
                DataTable dt = null;
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    // Masked copy for the log. The unmasked list is sent on the next line.
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "SubmitApply", lsPara, HideSecret(lsParaData)));
                    // Blocks until the reply or the default wait ends.
                    dt = UcfContext.T2.GetDataTable(t2esb, lsPara, lsParaData);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];

                        // Same success rule as SubmitEntrust: an empty error_no counts as a
                        // failure here.
                        if (!row.Table.Columns.Contains("error_no")|| row["error_no"].ToString() == "0")
                        {
                            // On success, result carries the subscribe_no from the reply.
                            result = IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "ApplyReturn") + row["subscribe_no"];
                            retValue = true;
                        }
                        else
                        {
                            // The error_info text of the failing row is returned.
                            result = row["error_info"].ToString();
                        }
                    }
                    else
                    {
                        // Configured text for a null or empty reply.
                        result = PrivirioConfig.T2ReturnNull;
                    }
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // retValue stays false from its initial value.
                    result = e.ErrorInfo;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    result = e.ToString();
                }
                finally
                {
                    // Attaches the reply, or null, under the SubmitApply constant.
                    T2Helper.ChangeCMDDateTable(T2FuncCons.SubmitApply, dt);
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Disconnected: nothing was sent.
                result = PrivirioConfig.T2Disconnect;
            }
            // One summary line per subscription attempt.
            UcfContext.LogInfo(string.Format("{0}---{1}--{2}", funcid, retValue, result));
            return retValue;
        }
        /// <summary>
        /// Confirms an additional placing. It returns true with placing_no on success. No password
        /// is sent.
        /// </summary>
        public static bool SubmitRation(string tradeAccount,string placingNo, string code, decimal amount, out string result)
        {
            // Becomes true only on the success branch.
            bool retValue = false;

            // Read before the connection check so the closing log line can use it.
            int funcid =T2FuncCons.SubmitRation;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // Five values, with placingNo before code.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, tradeAccount, placingNo, code, amount};
                T2Helper.AddCMDInfo(funcid, "确认增发配售操作", lsPara, lsParaData);
                DataTable dt = null;
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    // Logged as it is, because the list holds no password.
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "SubmitRation", lsPara, lsParaData));
                    // Blocks until the reply or the default wait ends.
                    dt = UcfContext.T2.GetDataTable(t2esb, lsPara, lsParaData);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];

                        // Success here is an empty error_no or "0", or no error_no column.
                        if (!row.Table.Columns.Contains("error_no") || row["error_no"].ToString() == "" || row["error_no"].ToString() == "0")
                        {
                            result = IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "RationReturn") + row["placing_no"];
                            retValue = true;
                        }
                        else
                        {
                            // A non-empty error_no other than "0" is a failure, and its error_info
                            // text is returned.
                            result = row["error_info"].ToString();
                        }
                    }
                    else
                    {
                        // Configured text for a null or empty reply.
                        result = PrivirioConfig.T2ReturnNull;
                    }
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // retValue stays false from its initial value.
                    result=(e.ErrorInfo);
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    result=(e.ToString());
                }
                finally
                {
                    // Attaches the reply, or null, under the SubmitRation constant.
                    T2Helper.ChangeCMDDateTable(T2FuncCons.SubmitRation, dt);
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Disconnected: nothing was sent.
                result = PrivirioConfig.T2Disconnect;
            }
            UcfContext.LogInfo(string.Format("{0}---{1}--{2}", funcid, retValue, result));
            return retValue;
        }
        /// <summary>
        /// Cancels a subscription by product code. It returns true with the subscribe_no from the
        /// reply.
        /// </summary>
        public static bool SubmitKillApply(string tradeAccount, string code, out string result)
        {
            // Becomes true only on the success branch.
            bool retValue = false;

            // The function id is resolved from the constant through GetT2FunctionID, while the
            // parameter names are looked up by the constant itself. The two lookups use different
            // keys.
            int funcid =COM.XmlOperate.T2FuncPara.GetT2FunctionID(T2FuncCons.SubmitApplyCancel);
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                // Names are looked up by the raw constant, while funcid holds the resolved id.
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(T2FuncCons.SubmitApplyCancel);
                // The char '2' and "7" are fixed positions before the password.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, tradeAccount, code, '2', "7", GlobalData.SecretPwd };
                DataTable dt = null;
                // The record and the message use the resolved id, so the ChangeCMDDateTable call
                // in finally uses it too.
                T2Helper.AddCMDInfo(funcid, "申购撤单操作", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    // Masked copy for the log. The unmasked list is sent on the next line.
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "SubmitKillAppluy", lsPara, HideSecret(lsParaData)));
                    // Blocks until the reply or the default wait ends.
                    dt = UcfContext.T2.GetDataTable(t2esb, lsPara, lsParaData);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];

                        // Success is error_no "0" or no error_no column. An empty error_no is a
                        // failure.
                        if (!row.Table.Columns.Contains("error_no") || row["error_no"].ToString() =="0")
                        {
                            // The success text ends with subscribe_no, the same column that
                            // SubmitApply reports.
                            result = IniOperate.GetContentStr(Privirio.SpotSale.CtrlContent.CNResource.LstT2Return, "KillApplyReturn") + row["subscribe_no"];
                            retValue = true;
                        }
                        else
                        {
                            result = row["error_info"].ToString();
                        }

                    }
                    else
                    {
                        // Configured text for a null or empty reply.
                        result = PrivirioConfig.T2ReturnNull;
                    }
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // retValue stays false from its initial value.
                    result = (e.ErrorInfo);
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    result = (e.ToString());
                }
                finally
                {
                    // Attaches the reply, or null, under the resolved id, so it matches the record
                    // made above.
                    T2Helper.ChangeCMDDateTable(funcid, dt);

                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                // Disconnected: nothing was sent.
                result = PrivirioConfig.T2Disconnect;
            }
            // The logged id is the resolved one, not the raw constant.
            UcfContext.LogInfo(string.Format("{0}---{1}--{2}", funcid, retValue, result));
            return retValue;
        }

        #region 查询最大交易量
        /// <summary>
        /// 查询最大交易量
        /// </summary>
        /// <param name="account"></param>
        /// <param name="code"></param>
        /// <param name="price"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static bool GetMaxEntrust(string account, string code, decimal price, OnReceivedDataTableDelegate callback,string goodMode="")
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                // The id used for the name lookup, record, message and log.
                int funcid = T2FuncCons.GetMaxEntrust;
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(funcid);
                // The string "0" is fixed before goodMode. An empty goodMode is sent as an empty
                // string.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, account, code, price, "0",goodMode };
                // Recorded before the try, so the command is kept even if the send fails.
                T2Helper.AddCMDInfo(funcid, "用户最大交易量查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "GetMaxEntrust", lsPara, lsParaData));
                    // The maximum quantity arrives in callback rows. This method returns only
                    // whether the request was queued.
                    UcfContext.T2.AsyncGetDataTable(t2esb, callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    // Send failure gives false, and callback is not invoked by this method.
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released on every path inside the connected branch.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }
            return RetValue;
        }
        #endregion
        #endregion 

        #region 金银币
        /// <summary>
        /// 获得商品信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="Callback"></param>
        /// <returns></returns>
        public static bool GetGoodsInfo(string code, OnReceivedDataTableDelegate Callback,string goodsMode = "")
        {
            // Cleared only by a caught exception or a lost connection.
            bool RetValue = true;
            if (UcfContext.T2.Connected)
            {
                IT2ESBMessage t2esb = null;
                // As in SubmitKillApply, the id comes from GetT2FunctionID and the parameter names
                // come from the raw constant.
                int funcid = COM.XmlOperate.T2FuncPara.GetT2FunctionID(T2FuncCons.QueryGoodInfo);
                // Must give three names, matching user id, code and goodsMode.
                List<string> lsPara = COM.XmlOperate.T2FuncPara.GetT2Para(T2FuncCons.QueryGoodInfo);
                // goodsMode defaults to an empty string and is always sent as the third value.
                List<object> lsParaData = new List<object>() { GlobalData.UserId, code, goodsMode};
                // Recorded under the resolved id, the same id the message and the log line use.
                T2Helper.AddCMDInfo(funcid, "市场查询", lsPara, lsParaData);
                try
                {
                    t2esb = UcfContext.T2.GetT2Esbmsg(funcid);
                    t2esb.SystemNo = 2;
                    UcfContext.LogInfo(TradeHelper.GetTradeInfoStr(funcid, "GetGoodsInfo", lsPara, lsParaData));
                    // The product information rows arrive through Callback.
                    UcfContext.T2.AsyncGetDataTable(t2esb, Callback, lsPara, lsParaData);
                }
                catch (T2Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                    RetValue = false;
                }
                finally
                {
                    // Released after the send or after a caught failure.
                    UcfContext.T2.ReleaseT2Esbmsg(t2esb);
                }
            }
            else
            {
                RetValue = false;
            }
            // True only when the request was queued without an exception.
            return RetValue;
        }
        #endregion 

    }
}
