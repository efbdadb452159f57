// 泛型自定义监听者
namespace CommonWorkFlow
{
    /// <summary>
    /// Delegate shapes for callbacks taking zero to four typed arguments.
    /// </summary>
    public delegate void Callback();
    public delegate void Callback<T>(T arg1);
    public delegate void Callback<T, U>(T arg1, U arg2);
    public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
    public delegate void Callback<T, U, V, Y>(T arg1, U arg2, V arg3, Y arg4);

    /// <summary>
    /// Listeners get the event key along with the event object, so one handler can be registered
    /// under several keys and tell them apart.
    /// </summary>
    public delegate void ListenerDel<T>(string keyName, T CEventObj);
    /**
     * 对象管理类接口
     **/
    public interface IEventMonitor<T>
    {

        bool HasDBEventListent(string keyName);

        void DispatchDBEvent(string keyName, T CEventObj); // 事件广播器

        void InvokeDBEvent(string keyName, T CEventObj); // 事件广播器
        /// <summary>
        /// Listeners are grouped per key; removal needs the same key and delegate used when adding.
        /// </summary>
        void AddDBEventListener(string keyName, ListenerDel<T> listener); // 添加监听

        void RemoveDBEventListener(string keyName, ListenerDel<T> listener); // 移出监听
    }
}
