/*
 * Static trading helpers: a divisibility check, two builders of a log string for a T2 call, a
 * picker of a fixed-point format from a price's decimals, and a routine that confirms with the
 * user and then places or revokes orders through an ITradeEntrust. The last one turns the entrust
 * mode into a dialog text and a branch, calls DoEntrust or DoRevokeEntrust per order, refreshes
 * the caller afterwards and reports counts through message boxes on the WPF dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Globalization;
using HSUCF.Communication;
using COM.Interface;
using System.Collections.ObjectModel;
using COM.Model;
using System.Windows;
using System.Threading.Tasks;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using COM.XmlOperate;
using COM.Model.TradeModel;

namespace COM.T2
{
    public class TradeHelper
    {
        /// <summary>
        /// 判断方法First是否是Second的整数倍
        /// </summary>
        public static bool IsTimes(int source, int target)
        {
            // A zero divisor returns false here, before % could throw a DivideByZeroException; for
            // example (10, 5) gives true and (10, 3) gives false.
            if (target == 0)
            {
                return false;
            }
            if (source % target == 0)
                return true;
            return false;
        }


        /// <summary>
        /// Builds a three-part text: a header line with the ID and name, then the parameter names
        /// and then the values, each item followed by '|'; for example 314322 with ["token"] and
        /// ["abc"] gives the header, "token|" and "abc|".
        /// </summary>
        public static string GetTradeInfoStr(int funcID,string funcName,IList<string> listPara, IList<object> listValue)
        {
            StringBuilder msg = new StringBuilder();
            msg.Append(string.Format("FuncID[{0}],FuncName[{1}]:", funcID, funcName));
            msg.AppendLine();

            // On a count mismatch only the header and the error note are returned, so names are
            // never paired with the wrong values.
            if (listPara.Count != listValue.Count)
            {
                msg.Append("Para Length not equal value length");
                return msg.ToString();
            }

            foreach (string t in listPara)
            {
                msg.Append(t);
                msg.Append('|');
            }
            
            msg.AppendLine();

            foreach (var t in listValue)
            {
                msg.Append(t);
                msg.Append('|');
            }
            return msg.ToString();
        }


        /// <summary>
        /// Same layout as the list overload, but a count mismatch returns just the error note
        /// without the header line.
        /// </summary>
        public static string GetTradeInfoStr(int funcID, string funcName, IList listPara, object[] listValue)
        {
            StringBuilder msg = new StringBuilder();
            if (listPara.Count != listValue.Length)
            {
                msg.Append("Para Length not equal value length");
                return msg.ToString();
            }
            msg.Append(string.Format("FuncID[{0}],FuncName[{1}]:", funcID, funcName));
            msg.AppendLine();
            foreach (var t in listPara)
            {
                msg.Append(t);
                msg.Append('|');
            }
            msg.AppendLine();
            for (int i = 0; i < listValue.Length; i++)
            {
                msg.Append(listValue[i]);
                msg.Append('|');
            }
            return msg.ToString();
        }

        /// <summary>
        /// Picks a fixed-point format string from the decimal places in the price's invariant string
        /// form, for example 12.345 gives "F3" and 12 gives "F0".
        /// </summary>
        public static string FormatDecimalDigits(decimal price)
        {
            string strFormat = "F2";
            try
            {
                // Invariant culture guarantees '.' as separator, and decimal keeps trailing zeros,
                // so 12.50m gives "12.50" and yields "F2".
                string strPrice = price.ToString(CultureInfo.InvariantCulture).Trim();
                string strDigits = "";

                //找小数点
                if (strPrice.Contains("."))
                {
                    strDigits = strPrice.Substring(strPrice.IndexOf(".") + 1);
                }
                else 
                {
                    return "F0";
                }

                int digits = strDigits.Length;

                switch (digits) {
                    case 1:
                        strFormat = "F1";
                        break;
                    case 2:
                        strFormat = "F2";
                        break;
                    case 3:
                        strFormat = "F3";
                        break;
                    case 4:
                        strFormat = "F4";
                        break;
                    // More than four decimals fall back to "F2", as does any exception below.
                    default:
                        strFormat = "F2";
                        break;
                }
                return strFormat;
            }
            catch (System.Exception)
            {
                return strFormat;
            }
        }



        /// <summary>
        /// 按委托方式确认后执行委托或撤单
        /// </summary>
        public static string doRevokeEntrust(ObservableCollection<EntrustInfoModel> entrustInfo, GlobalData.EntrustMode entrustMode, ITradeEntrust doEntrust)
        {
            // The returned string stays empty except after successful placing, where it carries
            // entrust numbers; every revoke path returns it empty.
            string strResult = "";
            if (entrustInfo == null || entrustInfo.Count == 0)
                return strResult;
            int successCount = 0; //成功数目
            int failCount = 0;  //失败数目
            bool isSuccess = false; //委托是否成功

            //请确定是不是要操作
            string strMsg = "你确定要执行撤单吗？";
            // Revoke text is the default, so any mode other than BuySell_Click gets it;
            // LongShort_BuyIndex never shows it because its dialog is skipped below.
            if (entrustMode == GlobalData.EntrustMode.BuySell_Click)
            {
                strMsg = "你确定要执行下单吗？";
            }
            else if (entrustMode == GlobalData.EntrustMode.Revoke_Click)
            {
                strMsg = "你确定要执行撤单吗？";
            }
            string strOrder = "";
            // Empty input has already returned, so this branch means exactly one order and index 0
            // exists.
            if (entrustInfo.Count <= 1)
            {
                string strDirection = "";
                // Direction "1" reads as buy and "2" as sell; any other code leaves the direction
                // blank in the prompt.
                if (entrustInfo[0].EntrustDirection == "1")
                {
                    strDirection = "买入";
                }
                else if(entrustInfo[0].EntrustDirection == "2")
                {
                    strDirection= "卖出";
                }
                strOrder += "交易账号："+entrustInfo[0].TradeAccount + "\n\n"+
                    "商品代码："+ entrustInfo[0].ProdCode + "\n\n"+
                    "商品名称："+entrustInfo[0].ProdName +"\n\n"+
                    "委托方向："+ strDirection + "\n\n" +
                    "委托价格："+ entrustInfo[0].EntrustPrice+ "\n\n" +
                    "委托数量："+entrustInfo[0].EntrustAmount + "\n\n"+
                    strMsg;
            }
            else
            {
                strOrder = "有" + entrustInfo.Count + "笔委托待下达，" + strMsg;
            }
            MessageBoxResult messageboxResult = MessageBoxResult.None;
            // This mode is treated as already confirmed, so orders go out without a dialog.
            if(entrustMode == GlobalData.EntrustMode.LongShort_BuyIndex)
            {//最大最小负买入方式
                messageboxResult = MessageBoxResult.OK;
            }
            else
            { //只有询问的时候进行确认
                messageboxResult = HsMessageBox.Show(strOrder, "下单确认", MessageBoxButton.OKCancel);
            }
            
            // Any result other than OK, including Cancel, ends with the empty string.
            if (messageboxResult == MessageBoxResult.Cancel)
                return strResult;
            if (messageboxResult == MessageBoxResult.OK)
            {
                if(doEntrust == null)
                    return strResult;
                try
                {
                    // LongShort_BuyIndex follows the same placing path as BuySell_Click.
                    if (entrustMode == GlobalData.EntrustMode.BuySell_Click || entrustMode == GlobalData.EntrustMode.LongShort_BuyIndex)
                    {
                        //单笔委托
                        if (entrustInfo.Count == 1)
                        {
                            string revokeResult = "";
                            // The single-order call passes true, the batch loop below passes
                            // false; revokeResult carries the failure text used in the batch
                            // prompt.
                            isSuccess = doEntrust.DoEntrust(entrustInfo[0], true,out revokeResult);
                            if (isSuccess == true)
                            {
                                // An order with an EntrustPreNo reports that number, otherwise the
                                // result is set to "1".
                                if (entrustInfo[0].EntrustPreNo == "")
                                {
                                    strResult += entrustInfo[0].EntrustNo;
                                    strResult = "1"; //generate CSV file.Requirements!!
                                }
                                else
                                {
                                    strResult += entrustInfo[0].EntrustPreNo;
                                }
                            }
                            return strResult;
                        }
                        //多笔委托
                        else if (entrustInfo.Count > 1)
                        {
	                         #region
                                    // Orders are sent one by one; a failure asks whether to go on,
                                    // and No stops the loop, leaving the remaining orders unsent.
                                    foreach (EntrustInfoModel info in entrustInfo)
                                    {
                                        string revokeResult = "";
                                        isSuccess = doEntrust.DoEntrust(info, false, out revokeResult);
                                        if (isSuccess)
                                        {
                                            successCount++;
                                            if (info.EntrustPreNo == "")
                                            {
                                                // Numbers are concatenated without separator, so
                                                // successes "A1" and "B2" give "A1B2".
                                                strResult += info.EntrustNo;
                                            }
                                            else
                                            {
                                                strResult += info.EntrustPreNo;
                                            }
                                        }
                                        else if (!isSuccess)
                                        {
                                            failCount++;
                                            //委托失败是否继续
                                            if (HsMessageBox.Show("委托失败【" + revokeResult + "】，是否继续下单？", "下单确认", MessageBoxButton.YesNo)== MessageBoxResult.No)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    // Runs once after the loop, also when the user stopped early,
                                    // so the page is refreshed a single time per batch.
                                    doEntrust.entrustRefresh(); //批量委托刷新一次页面
                                    //更新GUI要经过系统托管Invoke
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                                        HsMessageBox.Show(System.Windows.Application.Current.MainWindow, "下单完成，成功" + successCount + "笔，失败" + failCount + "笔");
                                    }));
                            #endregion
                            return strResult;
                        }
                    }
                    else if (entrustMode == GlobalData.EntrustMode.Revoke_Click)
                    {
                        if (entrustInfo.Count == 1)
                        {
                            // A single revoke returns the empty string whatever DoRevokeEntrust
                            // reports.
                            doEntrust.DoRevokeEntrust(entrustInfo[0],true);
                            return strResult;
                        }
                        else if (entrustInfo.Count > 1)
                        {
                            // The task only hands the whole loop to the UI dispatcher; Invoke
                            // blocks the task until the loop finishes, so the continuation
                            // refreshes and reports after all revokes are done.
                            Task.Factory.StartNew(()=>
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        foreach (EntrustInfoModel info in entrustInfo)
                                        {
                                            isSuccess = doEntrust.DoRevokeEntrust(info, false);
                                            if (isSuccess)
                                            {
                                                successCount++;
                                            }
                                            else if (!isSuccess)
                                            {
                                                //委托失败是否继续
                                                if (MessageBoxResult.No == HsMessageBox.Show("委托编号【" + info.EntrustNo + "】撤单失败，是否继续撤单？", "撤单确认", MessageBoxButton.YesNo))
                                                {
                                                    // No stops revoking the remaining orders; those
                                                    // already revoked stay revoked.
                                                    break;
                                                }
                                            }
                                        }
                                }));
                                }).ContinueWith(t => {
                                    doEntrust.revokeRefresh();
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        HsMessageBox.Show(System.Windows.Application.Current.MainWindow, "撤单完成" );
                                    }));
                                });
                                    
                            // Returns at once, before the background revokes and the "done"
                            // message have run.
                            return strResult;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Errors thrown while placing or starting the revokes are logged and the
                    // string built so far is returned.
                    UcfContext.LogError(ex.ToString());
                    return strResult;
                }
                return strResult;
            }
            return strResult;
        }

    }
}
