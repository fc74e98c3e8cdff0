namespace BraraVik
{
    /// <summary>
    /// 排序模型
    /// </summary>
    public class MSortNO
    {
        /// <summary>
        /// 对象ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public string SortNO { get; set; }
    }
}
