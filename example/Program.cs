// Example caller of the two libraries. The exchange back end is the stand-in of stubs/HSUCF: a few
// lines below answer from the request, so every result printed is computed by the project's code.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using COM.Model;
using COM.T2;
using Galriro.SpotSale.T2;
using HSUCF.WPF.Core;

namespace Example
{
    class Program
    {
        /// <summary>
        /// Last order number given out. Interlocked.Increment makes the first accepted order 1001
        /// and keeps the numbers distinct when replies are built on pool threads.
        /// </summary>
        static int entrustNo = 1000;

        /// <summary>
        /// Plays the back end set on UcfContext.T2 below: it picks a reply by function id and
        /// returns an empty table for any id it does not know.
        /// </summary>
        static DataTable Answer(int funcid, IList<KeyValuePair<string, object>> request)
        {
            Dictionary<string, object> values = request.ToDictionary(p => p.Key, p => p.Value);
            DataTable dt = new DataTable();
            if (funcid == 314322)
            {
                dt.Columns.Add("check_code");
                // Random.Next excludes the upper bound, so the code is a number from 1000 to 9999.
                dt.Rows.Add(new Random().Next(1000, 10000));
            }
            else if (funcid == T2FuncCons.QueryHold)
            {
                dt.Columns.Add("prod_code");
                dt.Columns.Add("hold_amount");
                dt.Rows.Add("AU9999", 120);
                dt.Rows.Add("AG9999", 35);
            }
            else if (funcid == T2FuncCons.SubmitEntrust && (decimal)values["entrust_amount"] <= 0)
            {
                dt.Columns.Add("error_no");
                dt.Columns.Add("error_info");
                dt.Rows.Add("-51", "委托数量必须大于0");
            }
            else if (funcid == T2FuncCons.SubmitEntrust)
            {
                dt.Columns.Add("error_no");
                dt.Columns.Add("entrust_no");
                dt.Rows.Add("0", Interlocked.Increment(ref entrustNo));
            }
            return dt;
        }

        static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            GlobalData.UserId = "U01";
            GlobalData.SecretPwd = "pwd123";
            // A non-null back end makes T2.Connected true; without one, calls through T2Operate
            // stop before sending.
            UcfContext.T2.BackEnd = Answer;

            Console.WriteLine("check code: " + LoginBiz.SynGetLoginCheckCode("token01"));

            ManualResetEvent done = new ManualResetEvent(false);
            T2Func.QueryHold("0", (msg, dt) =>
            {
                foreach (DataRow row in dt.Rows)
                {
                    Console.WriteLine("hold: " + row["prod_code"] + " " + row["hold_amount"]);
                }
                done.Set();
            });
            // The rows come on a pool thread, so Main waits for the callback, at most five
            // seconds, before going on.
            done.WaitOne(5000);

            string result;
            bool ok = T2Func.SubmitEntrust("A1", "AU9999", 10m, 300.5m, "0", "1", "1", out result);
            Console.WriteLine("entrust 10: " + ok + " " + result);
            // Amount 0 takes the -51 branch of Answer, so this order meets the failing reply.
            ok = T2Func.SubmitEntrust("A1", "AU9999", 0m, 300.5m, "0", "1", "1", out result);
            Console.WriteLine("entrust 0: " + ok + " " + result);
        }
    }
}
