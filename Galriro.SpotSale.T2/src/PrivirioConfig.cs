namespace Galriro.SpotSale.T2
{
    /// <summary>
    /// 提交类调用的提示文字
    /// </summary>
    public class PrivirioConfig
    {
        /// <summary>
        /// 后台应答为空
        /// </summary>
        public static string T2ReturnNull = "后台无应答数据";

        /// <summary>
        /// T2 未连接，请求未发送
        /// </summary>
        public static string T2Disconnect = "T2连接已断开，请求未发送";
    }
}
