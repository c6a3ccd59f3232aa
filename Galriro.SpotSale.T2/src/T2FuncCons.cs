/*
 * Lists the function numbers used as keys into T2FuncPara.xml. GetT2FunctionID returns the funcid
 * of the matching Function entry, or the key itself when there is none, and GetT2Para returns that
 * entry's parameter names. Being const, the values are compiled into every caller, so changing one
 * needs those callers rebuilt.
 */
namespace Galriro.SpotSale.T2
{
    /// <summary>
    /// 后台功能号；参数名见 T2FuncPara.xml
    /// </summary>
    public class T2FuncCons
    {
        public const int QueryReceipt = 305601;
        public const int QueryWhreceiptToStockAmount = 305602;
        public const int QueryFinance = 305603;
        public const int FinanceEvaluate = 305604;
        public const int FinanceMatch = 305605;
        public const int FinanceMatchCancel = 305606;
        public const int SaveFinanceOrder = 305607;
        public const int QueryAsset = 305610;
        public const int QueryHold = 305611;
        public const int QueryCanApply = 305612;
        /// <summary>
        /// The tests expect both T2Func.QueryApply and T2Func.QueryCanCancelApply to send this same
        /// number.
        /// </summary>
        public const int QueryCancelApply = 305613;
        public const int QueryTodayOrder = 305614;
        public const int QueryTodayDeal = 305615;
        public const int QueryInfo = 305616;
        /// <summary>
        /// T2Func.QueryDirectPlace sends this number in the tests.
        /// </summary>
        public const int QueryConfirmAddition = 305617;
        public const int QueryHistoryDeal = 305618;
        public const int QueryMatch = 305619;
        public const int QueryLuck = 305620;
        public const int QueryDelivery = 305621;
        public const int QueryCancelOrder = 305622;
        public const int SubmitDeliver = 305630;
        public const int SubmitEntrust = 305631;
        public const int SubmitEntrustFs = 305632;
        public const int SubmitCancel = 305633;
        public const int SubmitApply = 305634;
        public const int SubmitRation = 305635;
        public const int SubmitApplyCancel = 305636;
        public const int GetMaxEntrust = 305640;
        public const int QueryGoodInfo = 305641;
    }
}
