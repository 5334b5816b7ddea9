/*
 * A minigame bottle that plays "win" for a positive result and shows its money text half a second
 * later, or plays "die" and clears the text for zero or below; DoReset loops "idle".
 */
using UnityEngine;
using Spine.Unity;

public class SM4MinigameBottle : SMMinigameBottle
{
    public override void Open(int result, string win)
    {
        base.Open(result, win);

        if (result > 0)
        {
            m_SpineBottle.state.SetAnimation(0, "win", false);

            this.StartCoroutine(Util.Delay(delegate ()
            {
                m_TxtMoney.text = win;
            }, 0.5f));
        }
        else
        {
            m_SpineBottle.state.SetAnimation(0, "die", false);

            this.m_TxtMoney.text = "";
        }
    }

    public override void DoReset()
    {
        base.DoReset();
        m_SpineBottle.state.SetAnimation(0, "idle", true);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
