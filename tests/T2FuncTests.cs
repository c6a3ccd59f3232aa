/*
 * Checks T2Func queries and submits against BackEnd, covering three things: the function number
 * the back end saw, the name and value pairs in order and with their runtime types, and what
 * reaches the caller. Query rows run through one theory that waits for the callback; submit rows
 * add a reply table and the text the call must hand back. The other facts cover error, empty and
 * missing replies, a thrown T2Exception, a closed link, SubmitDeliver's status codes and timeout,
 * and the masked password in the log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using COM.Model;
using Galriro.SpotSale.T2;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using Xunit;

namespace Tests
{
    public class T2FuncTests
    {
        /// <summary>
        /// Func cannot declare an out parameter, so each submit row wraps its call in this delegate
        /// type instead.
        /// </summary>
        public delegate bool Submit(out string result);

        /// <summary>
        /// Builds one query row; the params array lets the expected request be written flat, name
        /// then value, which is the same shape BackEnd.Sent returns.
        /// </summary>
        private static object[] Query(Func<OnReceivedDataTableDelegate, bool> call, int funcid, params object[] request)
        {
            return new object[] { call, funcid, request };
        }

        /// <summary>
        /// Expected values keep their exact types, because Assert.Equal on object arrays compares
        /// each element with Equals: 1, "1" and '1' all differ, and a decimal like 300.5m must stay
        /// decimal.
        /// </summary>
        public static IEnumerable<object[]> Queries()
        {
            // warehouse receipts
            yield return Query(cb => T2Func.QueryReceipt("AU", 1, 5, cb), T2FuncCons.QueryReceipt, "user_id", "U01", "prod_code", "AU", "entrust_bs", 1, "position_str", 5, "request_num", 10);
            yield return Query(cb => T2Func.QueryWhreceiptToStockAmount("AU", "R1", "3", cb), T2FuncCons.QueryWhreceiptToStockAmount, "user_id", "U01", "prod_code", "AU", "receipt_no", "R1", "receipt_num", "3");
            // financing
            yield return Query(cb => T2Func.QueryFinance("20260101", "20261231", cb), T2FuncCons.QueryFinance, "begin_date", "20260101", "end_date", "20261231", "page_no", 1, "request_num", 50);
            // money_type is not an argument of the call; the row expects it fixed at CNY.
            yield return Query(cb => T2Func.FinanceEvaluate("AU", 300.5m, cb), T2FuncCons.FinanceEvaluate, "user_id", "U01", "money_type", "CNY", "prod_code", "AU", "evaluate_price", 300.5m);
            // The money arguments are expected times 100: 1234.56 becomes 123456 and 0.5 becomes
            // 50. Decimal Equals ignores scale, so 123456.00m would match too.
            yield return Query(cb => T2Func.FinanceMatch(1234.56m, "30", 0.5m, cb), T2FuncCons.FinanceMatch, "user_id", "U01", "finance_balance", 123456m, "finance_days", "30", "money_type", "CNY", "allow_gap_balance", 50m);
            yield return Query(cb => T2Func.CancelFinanceMatch("B1", cb), T2FuncCons.FinanceMatchCancel, "finance_batch_no", "B1");
            // account
            yield return Query(cb => T2Func.QueryAsset(cb, "1"), T2FuncCons.QueryAsset, "user_id", "U01", "password", "pwd123", "trade_mode", '7', "goods_mode", "1");
            yield return Query(cb => T2Func.QueryHold("0", cb, 3), T2FuncCons.QueryHold, "user_id", "U01", "query_mode", "0", "request_num", 100, "position_str", 3);
            yield return Query(cb => T2Func.QueryTodayOrder(cb, "1", 2), T2FuncCons.QueryTodayOrder, "user_id", "U01", "request_num", 100, "goods_mode", "1", "position_str", 2);
            yield return Query(cb => T2Func.QueryTodayDeal(cb), T2FuncCons.QueryTodayDeal, "user_id", "U01", "request_num", 100, "position_str", 0);
            // Only the two dates are arguments; query_mode 0, page_no 1, request_num 100 and
            // goods_mode "7" are fixed by the call.
            yield return Query(cb => T2Func.QueryHistoryDeal("20260101", "20261231", cb), T2FuncCons.QueryHistoryDeal, "user_id", "U01", "begin_date", "20260101", "end_date", "20261231", "query_mode", 0, "page_no", 1, "request_num", 100, "goods_mode", "7", "position_str", 0);
            yield return Query(cb => T2Func.QueryCancel(cb, "1", 4), T2FuncCons.QueryCancelOrder, "user_id", "U01", "request_num", 100, "goods_mode", "1", "position_str", 4);
            yield return Query(cb => T2Func.QueryInfo("A1", "AU", cb, "1"), T2FuncCons.QueryInfo, "user_id", "U01", "trade_account", "A1", "prod_code", "AU", "goods_mode", "1");
            yield return Query(cb => T2Func.GetMaxEntrust("A1", "AU", 300m, cb, "1"), T2FuncCons.GetMaxEntrust, "user_id", "U01", "trade_account", "A1", "prod_code", "AU", "entrust_price", 300m, "entrust_prop", "0", "goods_mode", "1");
            yield return Query(cb => T2Func.GetGoodsInfo("AU", cb, "1"), T2FuncCons.QueryGoodInfo, "user_id", "U01", "prod_code", "AU", "goods_mode", "1");
            // subscription and placing
            yield return Query(cb => T2Func.QueryCanApply("AU", cb), T2FuncCons.QueryCanApply, "user_id", "U01", "prod_code", "AU", "query_type", 1);
            // These are two different calls with one function number and one request: the rows
            // expect the same pairs from both.
            yield return Query(cb => T2Func.QueryApply(cb), T2FuncCons.QueryCancelApply, "user_id", "U01", "query_type", 1, "request_num", 100);
            yield return Query(cb => T2Func.QueryCanCancelApply(cb), T2FuncCons.QueryCancelApply, "user_id", "U01", "query_type", 1, "request_num", 100);
            // query_type is expected as the string "0" here but as the int 1 in the QueryCanApply
            // row above.
            yield return Query(cb => T2Func.QueryDirectPlace("AU", cb, "A1"), T2FuncCons.QueryConfirmAddition, "user_id", "U01", "query_type", "0", "prod_code", "AU", "trade_account", "A1");
            yield return Query(cb => T2Func.QueryMatch(20260101, 20261231, cb), T2FuncCons.QueryMatch, "user_id", "U01", "begin_date", 20260101, "end_date", 20261231, "request_num", 100);
            yield return Query(cb => T2Func.QueryLuck(20260101, 20261231, cb), T2FuncCons.QueryLuck, "user_id", "U01", "begin_date", 20260101, "end_date", 20261231, "request_num", 100);
            // delivery
            yield return Query(cb => T2Func.QueryDelivery("AU", "20260101", "20261231", "1", cb, 2), T2FuncCons.QueryDelivery, "user_id", "U01", "prod_code", "AU", "begin_date", "20260101", "end_date", "20261231", "request_num", 100, "settle_mode", "1", "position_str", 2);
        }

        /// <summary>
        /// Each query must return true, and the callback must fire within five seconds because
        /// replies come on a pool thread. It must also receive the very table the back end
        /// returned.
        /// </summary>
        [Theory]
        [MemberData(nameof(Queries))]
        public void Query_sends_named_values_and_the_rows_reach_the_callback(Func<OnReceivedDataTableDelegate, bool> call, int funcid, object[] request)
        {
            DataTable reply = BackEnd.Table("prod_code", "AU");
            BackEnd backEnd = BackEnd.Start(reply);
            DataTable received = null;
            ManualResetEvent done = new ManualResetEvent(false);

            Assert.True(call((msg, dt) => { received = dt; done.Set(); }));

            Assert.True(done.WaitOne(5000));
            Assert.Same(reply, received);
            Assert.Equal(funcid, backEnd.FuncId);
            // Sent flattens the recorded pairs, so parameters in the wrong order fail here even
            // when every value is present.
            Assert.Equal(request, backEnd.Sent());
        }

        /// <summary>
        /// Builds one submit row: the call, its function number, the reply to answer with, the text
        /// expected back and the flat expected request.
        /// </summary>
        private static object[] Sub(Submit call, int funcid, DataTable reply, string result, params object[] request)
        {
            return new object[] { call, funcid, reply, result, request };
        }

        /// <summary>
        /// Each expected text is a fixed phrase joined to a value from the reply's first row, such
        /// as E1 from the entrust_no column.
        /// </summary>
        public static IEnumerable<object[]> Submits()
        {
            // financing order
            yield return Sub((out string r) => T2Func.SaveFinanceOrder("30", 1000m, 800m, 200m, "0.05", "S1", "CNY", "SYS", "1", "G1", "黄金", "M1", 300m, 2m, "A1", "B1", out r),
                T2FuncCons.SaveFinanceOrder, BackEnd.Table("error_no,finance_batch_no", "0", "F9"), "融资下单成功，融资批次号：F9",
                "user_id", "U01", "finance_days", "30", "balance", 1000m, "financer_balance", 800m, "trade_balance", 200m, "finance_rate", "0.05",
                "settle_account", "S1", "money_type", "CNY", "src_sys", "SYS", "opera_type", "1", "good_no", "G1", "prod_name", "黄金",
                "from_market", "M1", "entrust_price", 300m, "entrust_amount", 2m, "trade_account", "A1", "finance_batch_no", "B1");
            // delivery
            yield return Sub((out string r) => T2Func.SubmitDeliver("A1", "AU", 5m, "20261214", "m", out r),
                T2FuncCons.SubmitDeliver, BackEnd.Table("status,settle_apply_no", "1", "D7"), "交收成功！\r\n交收申请编号：D7",
                "user_id", "U01", "trade_account", "A1", "prod_code", "AU", "settle_amount", 5m, "settle_date", "20261214", "memo", "m");
            // orders
            yield return Sub((out string r) => T2Func.SubmitEntrust("A1", "AU", 10m, 300m, "0", "1", "2", out r),
                T2FuncCons.SubmitEntrust, BackEnd.Table("error_no,entrust_no", "0", "E1"), "委托成功，委托编号：E1",
                "user_id", "U01", "trade_account", "A1", "prod_code", "AU", "entrust_amount", 10m, "entrust_price", 300m,
                "entrust_prop", "0", "entrust_way", "1", "entrust_bs", "2", "trade_mode", "7", "password", "pwd123");
            // Expects a function number that no T2FuncCons constant holds, with entrust_prop as
            // the char '0' and entrust_bs as the int 1.
            yield return Sub((out string r) => T2Func.SubmitIntimeEntrust("A1", "AU", 10m, 300m, 1, out r),
                305658, BackEnd.Table("error_no,entrust_no", "0", "E2"), "委托成功，委托编号：E2",
                "user_id", "U01", "trade_account", "A1", "prod_code", "AU", "entrust_amount", 10m, "entrust_price", 300m,
                "entrust_prop", '0', "entrust_bs", 1, "entrust_reference", "", "trade_mode", "7", "password", "pwd123");
            // error_no is empty in this reply, yet the row still expects success with the
            // entrust_no, so for this call an empty error_no is not a failure.
            yield return Sub((out string r) => T2Func.SubmitIntimeEntrustFs("A1", "AU", 10m, "R1", "3", 300m, out r),
                T2FuncCons.SubmitEntrustFs, BackEnd.Table("error_no,entrust_no", "", "E3"), "委托成功，委托编号：E3",
                "user_id", "U01", "trade_account", "A1", "prod_code", "AU", "entrust_amount", 10m, "receipt_no", "R1", "receipt_num", "3", "entrust_price", 300m);
            // cancel
            yield return Sub((out string r) => T2Func.SubmitCancel("A1", "E1", out r),
                T2FuncCons.SubmitCancel, BackEnd.Table("error_no,entrust_no", "0", "E1"), "委托成功，委托编号：E1",
                "user_id", "U01", "trade_account", "A1", "entrust_no", "E1", "trade_mode", "7", "password", "pwd123");
            // subscription
            yield return Sub((out string r) => T2Func.SubmitApply("A1", "AU", 10m, 300m, out r),
                T2FuncCons.SubmitApply, BackEnd.Table("error_no,subscribe_no", "0", "S1"), "申购成功，申购编号：S1",
                "user_id", "U01", "trade_account", "A1", "prod_code", "AU", "entrust_amount", 10m, "entrust_price", 300m,
                "entrust_prop", 3, "trade_mode", "7", "password", "pwd123");
            // Like SubmitIntimeEntrustFs, this request carries no trade_mode or password.
            yield return Sub((out string r) => T2Func.SubmitRation("A1", "P1", "AU", 10m, out r),
                T2FuncCons.SubmitRation, BackEnd.Table("error_no,placing_no", "0", "P1"), "配售成功，配售编号：P1",
                "user_id", "U01", "trade_account", "A1", "placing_no", "P1", "prod_code", "AU", "entrust_amount", 10m);
            // entrust_prop is expected as the char '2', and the reply column is subscribe_no, as
            // in the SubmitApply row.
            yield return Sub((out string r) => T2Func.SubmitKillApply("A1", "AU", out r),
                T2FuncCons.SubmitApplyCancel, BackEnd.Table("error_no,subscribe_no", "0", "S1"), "申购撤单成功，申购编号：S1",
                "user_id", "U01", "trade_account", "A1", "prod_code", "AU", "entrust_prop", '2', "trade_mode", "7", "password", "pwd123");
        }

        /// <summary>
        /// The result is read right after the call returns, with no wait; the call must return true
        /// and give the expected text.
        /// </summary>
        [Theory]
        [MemberData(nameof(Submits))]
        public void Submit_sends_named_values_and_the_first_row_becomes_the_text(Submit call, int funcid, DataTable reply, string expected, object[] request)
        {
            // BackEnd.Start also sets UserId and SecretPwd, which the expected requests hold as
            // U01 and pwd123.
            BackEnd backEnd = BackEnd.Start(reply);

            string result;
            Assert.True(call(out result));

            Assert.Equal(expected, result);
            Assert.Equal(funcid, backEnd.FuncId);
            Assert.Equal(request, backEnd.Sent());
        }

        [Fact]
        public void Failing_reply_gives_its_error_text()
        {
            string result;
            BackEnd.Start(BackEnd.Table("error_no,error_info", "-1", "资金不足"));
            // The amount 0 is not what fails here: BackEnd ignores it and answers error_no -1,
            // whose error_info must become the result.
            Assert.False(T2Func.SubmitEntrust("A1", "AU", 0m, 300m, "0", "1", "1", out result));
            Assert.Equal("资金不足", result);

            // A failing reply may carry its text in a message column instead, and SaveFinanceOrder
            // must pass that on too.
            BackEnd.Start(BackEnd.Table("error_no,message", "-1", "额度不足"));
            Assert.False(T2Func.SaveFinanceOrder("30", 1m, 1m, 1m, "0", "S", "CNY", "S", "1", "G", "N", "M", 1m, 1m, "A1", "B", out result));
            Assert.Equal("额度不足", result);
        }

        [Fact]
        public void Empty_reply_gives_the_no_data_text()
        {
            string result;
            // A table with columns but no rows is expected to count as no reply, the same as the
            // null table below.
            BackEnd.Start(BackEnd.Table("error_no"));
            Assert.False(T2Func.SubmitApply("A1", "AU", 1m, 1m, out result));
            Assert.Equal(PrivirioConfig.T2ReturnNull, result);

            BackEnd.Start(null);
            Assert.False(T2Func.SubmitDeliver("A1", "AU", 1m, "20261214", "", out result));
            Assert.Equal(PrivirioConfig.T2ReturnNull, result);
        }

        [Fact]
        public void T2Exception_gives_its_error_info()
        {
            // Answer records the request and then throws. GetDataTable unwraps the
            // AggregateException, so the T2Exception itself, not a wrapper, reaches the caller,
            // and its ErrorInfo becomes the result.
            BackEnd.Start(null).Error = new T2Exception("后台繁忙");
            string result;
            Assert.False(T2Func.SubmitCancel("A1", "E1", out result));
            Assert.Equal("后台繁忙", result);
        }

        [Fact]
        public void Closed_link_sends_nothing_and_returns_false()
        {
            // Clearing the delegate makes Connected false, so the submit returns
            // PrivirioConfig.T2Disconnect and the query returns false, with nothing reaching a
            // back end.
            UcfContext.T2.BackEnd = null;
            string result;
            Assert.False(T2Func.SubmitEntrust("A1", "AU", 1m, 1m, "0", "1", "1", out result));
            Assert.Equal(PrivirioConfig.T2Disconnect, result);
            Assert.False(T2Func.QueryHold("0", (msg, dt) => { }));
        }

        /// <summary>
        /// Status 2 with an error_info passes that text on, and status 2 without one gives a fixed
        /// failure text. Status 3 also returns false, with a partial-success text.
        /// </summary>
        [Theory]
        [InlineData("2", "库存不足", "库存不足")]
        [InlineData("2", "", "交收失败!")]
        [InlineData("3", "", "交收部分成功！")]
        public void SubmitDeliver_fails_on_status_two_and_three(string status, string errorInfo, string expected)
        {
            BackEnd.Start(BackEnd.Table("status,error_info", status, errorInfo));
            string result;
            Assert.False(T2Func.SubmitDeliver("A1", "AU", 1m, "20261214", "", out result));
            Assert.Equal(expected, result);
        }

        [Fact]
        public void SubmitDeliver_stops_waiting_when_no_reply_comes()
        {
            ManualResetEvent answer = new ManualResetEvent(false);
            GlobalData.UserId = "U01";
            // This back end blocks until answer is set, so the call gets no reply and is expected
            // to give up with T2ReturnNull; the test lasts as long as that wait.
            UcfContext.T2.BackEnd = (funcid, request) => { answer.WaitOne(); return BackEnd.Table("status,settle_apply_no", "1", "D1"); };
            string result;
            Assert.False(T2Func.SubmitDeliver("A1", "AU", 1m, "20261214", "", out result));
            Assert.Equal(PrivirioConfig.T2ReturnNull, result);

            // The late reply of the call above must not answer the next one.
            answer.Set();
            // GetDataTable copied the old delegate before running it, so the late reply ends in
            // the abandoned task; the pause lets it finish before BackEnd.Start replaces the
            // delegate.
            Thread.Sleep(500);
            BackEnd.Start(BackEnd.Table("status,error_info", "2", "库存不足"));
            Assert.False(T2Func.SubmitDeliver("A1", "AU", 1m, "20261214", "", out result));
            Assert.Equal("库存不足", result);
        }

        [Fact]
        public void Password_is_masked_in_the_log_line()
        {
            BackEnd.Start(BackEnd.Table("error_no,entrust_no", "0", "E1"));
            // UcfContext.LogInfo and LogError write to Console, so swapping Console.Out captures
            // the log line of the submit.
            TextWriter stdout = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                string result;
                T2Func.SubmitEntrust("A1", "AU", 1m, 1m, "0", "1", "1", out result);
            }
            finally
            {
                // Console.SetOut is process-wide; restoring it in finally keeps a throwing submit
                // from leaving later output in the StringWriter.
                Console.SetOut(stdout);
            }
            // Logged values are separated by |, so trade_mode 7 followed by ****** shows that the
            // password was replaced, not dropped.
            Assert.Contains("|7|******|", log.ToString());
            Assert.DoesNotContain("pwd123", log.ToString());
        }
    }
}
