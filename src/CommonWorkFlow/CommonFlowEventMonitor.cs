/*
 * Exposes the keyed event monitor for CEventObj payloads under DB-prefixed names, forwarding each
 * call unchanged except that dispatch returns early on a null key.
 */
using UnityEngine;

namespace CommonWorkFlow
{
    /// <summary>
    /// One instance per object, so the controller's GetComponent finds the monitor it added.
    /// </summary>
    [DisallowMultipleComponent]
    public class CommonFlowEventMonitor : CEventMonitor<CEventObj>, IEventMonitor<CEventObj>
    {
        public void AddDBEventListener(string keyName, ListenerDel<CEventObj> listener)
        {
            AddEventListener(keyName,listener);
        }
        public void AddDBKeyEventListener(string keyName, ListenerDel<CEventObj> listener)
        {
            AddKeyEventListener(keyName, listener);
        }

        public void DispatchDBEvent(string keyName,CEventObj CEventObj)
        {
            if (keyName == null) return;
            DisPatchEvent(keyName, CEventObj);
        }

        public void InvokeDBEvent(string keyName, CEventObj CEventObj)
        {
            InvokeEvent(keyName, CEventObj);
        }

        public bool HasDBEventListent(string keyName)
        {
            return HasEventListener(keyName);
        }

        public void RemoveDBEventListener(string keyName, ListenerDel<CEventObj> listener)
        {
            RemoveEventListener(keyName,listener);
        }
    }
}
