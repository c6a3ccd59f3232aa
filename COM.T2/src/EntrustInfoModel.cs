/*
 * Carries one order or cancel to be placed: account, product code and name, direction, price,
 * amount and the EntrustNo and EntrustPreNo strings, all freely settable with no checks.
 */
namespace COM.Model.TradeModel
{
    /// <summary>
    /// 一笔待下达的委托或撤单
    /// </summary>
    public class EntrustInfoModel
    {
        public string TradeAccount { get; set; }
        public string ProdCode { get; set; }
        public string ProdName { get; set; }
        /// <summary>
        /// "1" 买入, "2" 卖出
        /// </summary>
        public string EntrustDirection { get; set; }
        public decimal EntrustPrice { get; set; }
        public decimal EntrustAmount { get; set; }
        public string EntrustNo { get; set; }
        public string EntrustPreNo { get; set; }
    }
}
