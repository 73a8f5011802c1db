/// <summary>
/// 回调
/// </summary>
public delegate void CallBack();
/// <summary>
/// Generic forms pass one, two or three typed arguments to the handler.
/// </summary>
public delegate void CallBack<T>(T arg);
public delegate void CallBack<T, X>(T arg1, X arg2);
public delegate void CallBack<T, X, Y>(T arg1, X arg2, Y arg3);
