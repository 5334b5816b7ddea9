/*
 * Holds a time amount together with the DateTime ticks of its last change. A long converts to it
 * implicitly, adding or subtracting a long changes the time and restamps the ticks, and every
 * comparison or equality test looks only at time.
 */
using System;

public struct ITimerData {
    public long time;
    public long lastTicks;

    public static implicit operator ITimerData(long value) {
        return new ITimerData() { time = value, lastTicks = DateTime.Now.Ticks };
    }
    /// <summary>
    /// The struct is passed by value, so the caller only sees the change through the returned copy,
    /// for example t = t - 5.
    /// </summary>
    public static ITimerData operator -(ITimerData source, long timePass) {
        source.time -= timePass;
        source.lastTicks = DateTime.Now.Ticks;
        return source;
    }
    public static ITimerData operator +(ITimerData source, long timePass) {
        source.time += timePass;
        source.lastTicks = DateTime.Now.Ticks;
        return source;
    }

    public static bool operator >(ITimerData source, long value) {
        return source.time > value;
    }
    public static bool operator <(ITimerData source, long value) {
        return source.time < value;
    }
    public static bool operator ==(ITimerData source, long value) {
        return source.time == value;
    }
    public static bool operator !=(ITimerData source, long value) {
        return (source.time != value);
    }
    public static bool operator >=(ITimerData source, long value) {
        return source.time >= value;
    }
    public static bool operator <=(ITimerData source, long value) {
        return source.time <= value;
    }
    /// <summary>
    /// Two ITimerData values are equal when their times match, whatever their lastTicks; an int is
    /// widened to long before comparing.
    /// </summary>
    public override bool Equals(object obj) {
        if (obj is ITimerData)
            return this == ((ITimerData)obj).time;
        else if (obj is long)
            return this == (long)obj;
        else if (obj is int)
            return this == (int)obj;
        return false;
    }
    /// <summary>
    /// Hashing time alone keeps equal values on the same hash, as Equals needs.
    /// </summary>
    public override int GetHashCode() {
        return time.GetHashCode();
    }
}
