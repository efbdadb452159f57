/*
 * Event payload carrying a player id, a key name and a callback.
 */
using UnityEngine;

namespace CommonWorkFlow
{
    public class CEventObj
    {
        public int PlayerID;
        public string KeyName;
        public Callback EventType0;
    }
}
