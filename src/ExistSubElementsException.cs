using System;

namespace BraraVik
{
    /// <summary>
    /// 存在下级数据异常
    /// </summary>
    public class ExistSubElementsException : Exception
    {
        /// <summary>
        /// 创建异常
        /// </summary>
        /// <param name="msg">异常信息</param>
        public ExistSubElementsException(string msg)
            : base(msg)
            {

            }
        /// <summary>
        /// 获取异常提示文本
        /// </summary>
        public override string Message
        {
            // Returns the base message unchanged.
            get
            {
                return base.Message;
            }
        }
    }
}
