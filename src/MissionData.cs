/*
 * Holds one mission's reward, its required and current points, and a received flag that is
 * compared with the two status constants.
 */
using UnityEngine;

public class MissionData
{
    public const int STT_NOT_RECEIVED = 0;
    public const int STT_RECEIVED = 1;
    public long id;
    public long money;          // reward
    public long totalPoint;     // required
    public long currentPoint;   // current
    public long status;         // 0-not_received, 1: received
    public string content;   
}
