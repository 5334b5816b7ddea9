/// <summary>
/// Minigame bottle whose Open plays "win" and shows the prize text 0.7 seconds later when result is
/// positive, or plays "die" and blanks the text otherwise; DoReset returns it to the looping "idle"
/// animation.
/// </summary>
public class SM2MinigameBottle : SMMinigameBottle
{
    public override void Open(int result, string win)
    {
        base.Open(result, win);

        if (result > 0)
        {
            m_SpineBottle.state.SetAnimation(0, "win", false);
            StartCoroutine(Util.Delay(delegate 
            {
                m_TxtMoney.text = win;
            }, 0.7f));
        }
        else
        {
            m_SpineBottle.state.SetAnimation(0, "die", false);
            m_TxtMoney.text = "";
        }
    }

    public override void DoReset()
    {
        base.DoReset();

        m_SpineBottle.state.SetAnimation(0, "idle", true);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
