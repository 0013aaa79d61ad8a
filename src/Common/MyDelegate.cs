namespace talbeno.Common
{
    /// <summary>
    /// 流式请求的消息委托
    /// </summary>
    public delegate void MyDelegate(string message);
}
