/*
 * Declares the calls a page offers to place or cancel an order from an EntrustInfoModel; DoEntrust
 * also returns a result text.
 */
using COM.Model.TradeModel;

namespace COM.Interface
{
    /// <summary>
    /// 执行委托与撤单的页面，由 TradeHelper.doRevokeEntrust 的调用方传入
    /// </summary>
    public interface ITradeEntrust
    {
        bool DoEntrust(EntrustInfoModel info, bool isRefresh, out string result);
        bool DoRevokeEntrust(EntrustInfoModel info, bool isRefresh);
        void entrustRefresh();
        void revokeRefresh();
    }
}
