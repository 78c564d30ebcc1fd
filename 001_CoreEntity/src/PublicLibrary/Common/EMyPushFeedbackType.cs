/*
 * CancelRecord treats null, 待处理, 取消 and 无应答 as still cancellable.
 */
namespace PublicLibrary.Common
{
    /// <summary>
    /// 推送反馈状态（sup_PushFeedback.State）
    /// </summary>
    public enum EMyPushFeedbackType
    {
        待处理 = 0,
        订单确认 = 1,
        取消 = 5,
        无应答 = 6
    }
}
