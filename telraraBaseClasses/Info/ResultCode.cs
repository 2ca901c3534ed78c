namespace telrara.Info
{
    /// <summary>
	/// 结果代码，什么值应该传递给property Result
	/// </summary>
	public enum ResultCode
    {
        /// <summary>
        ///未知结果
        /// </summary>
        RESULT_UNKNOWN = 0,

        /// <summary>
        ///查询成功返回
        /// </summary>
        RESULT_SUCCESS = 1,

        /// <summary>
        ///错误信息将被传递给查询执行者
        /// </summary>
        RESULT_FAILURE = 2,
    }
}
