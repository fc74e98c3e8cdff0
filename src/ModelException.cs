using System;

namespace BraraVik
{
    /// <summary>
    /// Model层检查引发的异常
    /// </summary>
    public class ModelException : Exception
    {
        /// <summary>
        /// 创建Model异常
        /// </summary>
        /// <param name="msg">异常提示消息</param>
        public ModelException(string msg)
            : base(msg)
        {

        }
    }
}
