/*
 * The game's event bus. Each EventType holds one delegate of a CallBack type (CallBack.cs); listeners
 * are added and removed with AddListener/RemoveListener and called by Broadcast. A broadcast calls the
 * delegate held when it begins, so a handler may add or remove listeners during it. Broadcasting
 * with no listener and removing an absent listener do nothing; using another delegate type than the
 * one registered for the EventType throws.
 */
using System;
using System.Collections.Generic;

public static class EventCenter
{
    private static Dictionary<EventType, Delegate> m_EventTable = new Dictionary<EventType, Delegate>();

    public static void AddListener(EventType eventType, CallBack callBack) { Add(eventType, callBack); }
    public static void AddListener<T>(EventType eventType, CallBack<T> callBack) { Add(eventType, callBack); }
    public static void AddListener<T, X>(EventType eventType, CallBack<T, X> callBack) { Add(eventType, callBack); }
    public static void AddListener<T, X, Y>(EventType eventType, CallBack<T, X, Y> callBack) { Add(eventType, callBack); }

    public static void RemoveListener(EventType eventType, CallBack callBack) { Remove(eventType, callBack); }
    public static void RemoveListener<T>(EventType eventType, CallBack<T> callBack) { Remove(eventType, callBack); }
    public static void RemoveListener<T, X>(EventType eventType, CallBack<T, X> callBack) { Remove(eventType, callBack); }
    public static void RemoveListener<T, X, Y>(EventType eventType, CallBack<T, X, Y> callBack) { Remove(eventType, callBack); }

    public static void Broadcast(EventType eventType) { Get<CallBack>(eventType)?.Invoke(); }
    public static void Broadcast<T>(EventType eventType, T arg) { Get<CallBack<T>>(eventType)?.Invoke(arg); }
    public static void Broadcast<T, X>(EventType eventType, T arg1, X arg2) { Get<CallBack<T, X>>(eventType)?.Invoke(arg1, arg2); }
    public static void Broadcast<T, X, Y>(EventType eventType, T arg1, X arg2, Y arg3) { Get<CallBack<T, X, Y>>(eventType)?.Invoke(arg1, arg2, arg3); }

    /// <summary>
    /// 清空所有事件的监听
    /// </summary>
    public static void ClearTable()
    {
        m_EventTable.Clear();
    }

    /// <summary>
    /// The delegate held for eventType (null if none); throws if it is not a D.
    /// </summary>
    private static D Get<D>(EventType eventType) where D : Delegate
    {
        m_EventTable.TryGetValue(eventType, out Delegate d);
        if (d == null || d is D)
        {
            return d as D;
        }
        throw new Exception(string.Format("EventCenter: event {0} has listeners of type {1}, not {2}", eventType, d.GetType(), typeof(D)));
    }

    private static void Add<D>(EventType eventType, D callBack) where D : Delegate
    {
        m_EventTable[eventType] = Delegate.Combine(Get<D>(eventType), callBack);
    }

    private static void Remove<D>(EventType eventType, D callBack) where D : Delegate
    {
        Delegate d = Delegate.Remove(Get<D>(eventType), callBack);
        if (d == null)
        {
            m_EventTable.Remove(eventType);
        }
        else
        {
            m_EventTable[eventType] = d;
        }
    }
}
