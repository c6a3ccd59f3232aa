/*
 * Requests a login check code from the T2 service under function 314322 with one "token"
 * parameter, either asynchronously through a callback or synchronously by reading the check_code
 * column of the first returned row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using HSUCF.Communication;

namespace COM.T2
{
    public class LoginBiz
    {
        /// <summary>
        /// 获取登录验证码  异步
        /// </summary>
        public static bool GetLoginCheckCode(string token, OnReceivedDataTableDelegate callback)
        {
            List<string> listPara = new List<string>() { "token" };
            List<object> listValue = new List<object>() { token };
            HSUCF.Communication.T2Exception ex = null;
            // ex is passed by ref so the send can report a failure; true only means no exception
            // was set, and the data arrives later through callback.
            T2Operate.AsyncSendT2(314322, "获取登录验证码", listPara, listValue, callback, ref ex, null);
            if (ex == null)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 获取登录验证码  同步
        /// </summary>
        public static string SynGetLoginCheckCode(string token)
        {
            token = token + "pcClient";
            List<string> listPara = new List<string>() { "token" };
            List<object> listValue = new List<object>() { token };
            HSUCF.Communication.T2Exception ex = null;
            DataTable dtResult = null;
            string checkCode = "";
            dtResult = T2Operate.SyncSendT2(314322, "获取登录验证码", listPara, listValue, ref ex, ref checkCode, null, 10000);
            if (dtResult != null && dtResult.Rows != null && dtResult.Rows.Count >= 1)
            {
                if (dtResult.Columns.Contains("check_code"))
                {
                    // Replaces whatever SyncSendT2 wrote through the ref argument; with no rows or
                    // no check_code column, that value or the initial empty string is returned.
                    checkCode = dtResult.Rows[0]["check_code"].ToString();
                }
            }
            return checkCode;
        }

    }
}
