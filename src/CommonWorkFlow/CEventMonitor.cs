/*
 * Maps string keys to multicast listener delegates. Listeners are added with a duplicate check or
 * as a single replacing handler, removed one at a time, and called with the key and the payload.
 * Dispatching to a key with no listeners does nothing, and DisPatchEvent and InvokeEvent behave
 * the same.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CommonWorkFlow
{
    public class CEventMonitor<T>:MonoBehaviour
    {
        private readonly Dictionary<string, ListenerDel<T>> _listeners = new Dictionary<string, ListenerDel<T>>();

        public void DisPatchEvent(string keyName, T cEventObj)
        {
            if (!_listeners.ContainsKey(keyName))
            {
                return;
            }
            // Listeners run in the order they were added, and one that throws stops the rest.
            _listeners[keyName](keyName, cEventObj);
        }

        public void InvokeEvent(string keyName, T cEventObj)
        {
            if (!_listeners.ContainsKey(keyName))
            {
                return;
            }
            _listeners[keyName]( keyName,cEventObj);
        }

        public bool HasEventListener(string type)
        {
            return _listeners.ContainsKey(type);
        }

        //添加监听
        public void AddEventListener(string type, ListenerDel<T> listener)
        {
            // A delegate equal to one already registered (same method and target) is ignored, so
            // adding it twice never makes it fire twice.
            if (_listeners.ContainsKey(type))
            {
                var handList = _listeners[type].GetInvocationList();
                for (int i = 0, L = handList.Length; i < L; i++)
                {
                    if (listener == (handList[i] as ListenerDel<T>))
                    {
                        return;
                    }
                }
                _listeners[type] += listener;
            }
            else
            {
                _listeners.Add(type, listener);
            }
        }
        /// <summary>
        /// Replaces every listener on the key with this one, unlike AddEventListener, which
        /// appends.
        /// </summary>
        public void AddKeyEventListener(string type, ListenerDel<T> listener)
        {
            if (_listeners.ContainsKey(type))
            {
                _listeners[type] =  listener;
            }
            else
            {
                _listeners.Add(type, listener);
            }
        }
        //移除监听
        public void RemoveEventListener(string type, ListenerDel<T> listener)
        {
            if (!_listeners.ContainsKey(type))
            {
                return;
            }
            var hands = _listeners[type].GetInvocationList();
            for (int i = 0, L = hands.Length; i < L; i++)
            {
                if (listener == (hands[i] as ListenerDel<T>))
                {
                    _listeners[type] -= listener;
                    break;
                }
            }
            // When the last listener goes, the key is deleted, so HasEventListener reports false
            // and dispatch skips the key instead of calling null.
            if (_listeners[type] == null)
            {
                _listeners.Remove(type);
            }
        }
    }

}
