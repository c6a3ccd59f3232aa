/*
 * One settable static: the row count that each paged query asks for.
 */
namespace Galriro.SpotSale.T2
{
    public class T2Data
    {
        /// <summary>
        /// 分页查询每次请求的条数
        /// </summary>
        public static int OnceQueryAmount = 100;
    }
}
