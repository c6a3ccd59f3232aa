/*
 * Unit tests pin down the output of the TradeHelper and T2Func helpers: divisibility with a zero
 * divisor, the two-line name/value dump and its mismatch messages, and counting decimal places.
 * The decimal checks are repeated under a comma-decimal culture and expect the same result.
 */
using System;
using System.Globalization;
using System.Threading;
using COM.T2;
using Galriro.SpotSale.T2;
using Xunit;

// The tests share the T2 link and GlobalData, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class TradeHelperTests
    {
        [Fact]
        public void IsTimes_is_false_for_a_zero_target()
        {
            Assert.False(TradeHelper.IsTimes(6, 0));
            Assert.True(TradeHelper.IsTimes(6, 3));
            Assert.False(TradeHelper.IsTimes(7, 3));
        }

        [Fact]
        public void GetTradeInfoStr_lists_names_then_values()
        {
            string nl = Environment.NewLine;
            // The array and ArrayList overloads give the same text: a header line, then each name
            // followed by a pipe, then each value the same way.
            Assert.Equal("FuncID[7],FuncName[f]:" + nl + "a|b|" + nl + "1|x|",
                TradeHelper.GetTradeInfoStr(7, "f", new[] { "a", "b" }, new object[] { 1, "x" }));
            Assert.Equal("FuncID[7],FuncName[f]:" + nl + "a|b|" + nl + "1|x|",
                TradeHelper.GetTradeInfoStr(7, "f", new System.Collections.ArrayList { "a", "b" }, new object[] { 1, "x" }));
        }

        [Fact]
        public void GetTradeInfoStr_reports_a_count_mismatch()
        {
            // On a count mismatch, the array overload keeps the header line, but the ArrayList
            // overload returns only the message.
            Assert.Equal("FuncID[7],FuncName[f]:" + Environment.NewLine + "Para Length not equal value length",
                TradeHelper.GetTradeInfoStr(7, "f", new[] { "a" }, new System.Collections.Generic.List<object> { 1, 2 }));
            Assert.Equal("Para Length not equal value length",
                TradeHelper.GetTradeInfoStr(7, "f", new System.Collections.ArrayList { "a" }, new object[] { 1, 2 }));
        }

        [Fact]
        public void FormatDecimalDigits_follows_the_decimal_places()
        {
            Assert.Equal("F0", TradeHelper.FormatDecimalDigits(12m));
            Assert.Equal("F3", TradeHelper.FormatDecimalDigits(12.345m));
            // Five decimal places give F2 rather than F5, so the count is not passed through
            // unchanged.
            Assert.Equal("F2", TradeHelper.FormatDecimalDigits(1.23456m));
            InCommaCulture(() => Assert.Equal("F3", TradeHelper.FormatDecimalDigits(12.345m)));
        }

        [Fact]
        public void GetPointNumber_counts_decimal_places()
        {
            // The trailing zero of 12.50m is kept in the decimal's scale, so two places are
            // counted, not one.
            Assert.Equal(2, T2Func.GetPointNumber(12.50m));
            Assert.Equal(0, T2Func.GetPointNumber(100m));
            InCommaCulture(() => Assert.Equal(2, T2Func.GetPointNumber(12.50m)));
        }

        /// <summary>
        /// Runs check under de-DE, where the decimal separator is a comma. The finally block
        /// restores the caller's culture so that a failed assertion cannot carry it into later
        /// tests.
        /// </summary>
        private static void InCommaCulture(Action check)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                check();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
