/// <summary>
/// The config service of each slot game, whose reply carries its bets (IService's *_GETCONFIG and
/// MNSM_CLUB33_STATUS).
/// </summary>
public enum GAME_SERVICE_ID
{
    SLOT_MACHINE_1 = 10030,
    SLOT_MACHINE_2 = 10031,
    SLOT_MACHINE_3 = 10032,
    SLOT_MACHINE_4 = 10034,
    JACKPOT_MINISLOT = 4010,
    // No service carries it yet; a free number next to the mini slot's.
    JACKPOT_MINISLOT_SMALL = 4014
}
