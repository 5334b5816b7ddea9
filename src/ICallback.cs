/// <summary>
/// Delegate types for callbacks with zero, one or two arguments, returning either nothing or a
/// value.
/// </summary>
public class ICallback {
    public delegate void CallFunc();
    public delegate void CallFunc2<T>(T data);
    public delegate void CallFunc3<T1, T2>(T1 data1, T2 data2);
    public delegate T CallFunc4<T>();
    public delegate T1 CallFunc5<T1, T2>(T2 data);
    public delegate T1 CallFunc6<T1, T2, T3>(T2 data1, T3 data3);
}
