// T1:请求类(CSAskSth) T2:回调类(CSRetCallBackSth)

using System.Collections.Generic;

/// <summary>
/// Holds one T2 callback plus two lists of pending T1 requests, one received and one sent; Clear
/// empties both lists and resets the callback.
/// </summary>
public class CSAskCallBack<T1, T2>
{
    public T2               CallBack;               //回调
    public List<T1>         GetList     = new List<T1>();      //接收没有回应的请求类
    public List<T1>         SendList    = new List<T1>();      //发送没有回应的请求类

    public void Clear()
    {
        GetList.Clear();
        SendList.Clear();
        CallBack = default(T2);
    }
}
