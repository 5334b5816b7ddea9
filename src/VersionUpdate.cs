/*
 * Carries an update prompt whose action is one of the ACT constants, along with message and wap
 * text.
 */
using UnityEngine;

public class VersionUpdate
{
    public int action = 0;
    public string message = "";
    public string wap = "";

    public const int ACT_NONE = 0;
    public const int ACT_RECOMMEND_UPDATE = 1;
    public const int ACT_FORCE_UPDATE = 2;
}
