namespace Common
{
    /// <summary>
    /// 推送记录状态（sup_PushRecord.State）：0 未填写，1 已填写，2 低于缺口，3 已生成采购计划，4 已生成订单，5 退回修改
    /// </summary>
    public enum EnumPushState
    {
        SuppReceipted = 1,
        SpAccept = 3,
        AddPOrder = 4,
        SpReject = 5
    }
}
