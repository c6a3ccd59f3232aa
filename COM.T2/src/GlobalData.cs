namespace COM.Model
{
    /// <summary>
    /// 当前登录用户的数据
    /// </summary>
    public class GlobalData
    {
        public static string UserId { get; set; }

        /// <summary>
        /// 交易密码
        /// </summary>
        public static string SecretPwd { get; set; }

        /// <summary>
        /// 委托方式
        /// </summary>
        public enum EntrustMode
        {
            BuySell_Click,
            Revoke_Click,
            LongShort_BuyIndex
        }
    }
}
