/// <summary>
/// What a home banner does, as HomeEventData.type: the same numbers as its TYPE_ constants.
/// </summary>
public enum HomeEventType
{
    NONE = 0,
    EVENT_GAME = 1,
    URL = 2
}
