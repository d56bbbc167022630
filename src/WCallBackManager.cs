using System.Collections.Generic;

/// <summary>
/// Calls a callback once after a delay in game (scaled) time. Keys start at 1; key 0 is never
/// issued, so removing it does nothing.
/// </summary>
public class WCallBackManager : WManager
{
    private class CallBackItem
    {
        public uint key;
        public float time;
        public RegisterCallBack callBack;
    }

    private readonly List<CallBackItem> _items = new List<CallBackItem>();
    private uint _lastKey = 0;
    private float _time = 0;

    /// <summary>
    /// Returns the key that cancels the call.
    /// </summary>
    public uint AddCallBack(float delay, RegisterCallBack callBack)
    {
        _lastKey++;
        if (_lastKey == 0)
        {
            _lastKey = 1;
        }
        CallBackItem item = new CallBackItem();
        item.key = _lastKey;
        item.time = _time + delay;
        item.callBack = callBack;
        _items.Add(item);
        return item.key;
    }

    public void RemoveCallBack(uint key)
    {
        _items.RemoveAll(item => item.key == key);
    }

    /// <summary>
    /// Due callbacks run in the order they fall due; each leaves the list before it runs.
    /// </summary>
    public override void DoUpdate()
    {
        base.DoUpdate();
        _time += UnityEngine.Time.deltaTime;
        while (true)
        {
            CallBackItem due = null;
            for (int i = 0, count = _items.Count; i < count; i++)
            {
                if (_items[i].time <= _time && (due == null || _items[i].time < due.time))
                {
                    due = _items[i];
                }
            }
            if (due == null)
            {
                return;
            }
            _items.Remove(due);
            if (due.callBack != null)
            {
                due.callBack();
            }
        }
    }
}
