/*
 * A minigame bottle that first plays a dig animation and then reveals a gold, key or gift result
 * along with its win text.
 */
using UnityEngine;
using Spine.Unity;

public class SM3MinigameBottle : SMMinigameBottle
{
    [SerializeField]
    private GameObject m_GoGround;

    public void DigThenOpen(int result, string win)
    {
        // Moved to the last sibling so it draws above its neighbours while digging; the ground
        // stays hidden for the 1.2 s dig, then shows as Open runs.
        transform.SetAsLastSibling();
        m_SpineBottle.state.SetAnimation(0, "dig", false);

        m_GoGround.SetActive(false);

        this.StartCoroutine(Util.Delay(delegate ()
        {
            m_GoGround.SetActive(true);
            this.Open(result, win);
        }, 1.2f));
    }

    public override void Open(int result, string win)
    {
        base.Open(result, win);

        string typeAnim = "";
        // Results 0, 1 and 2 map to gold, key and gift; any other value plays no reveal and leaves
        // the money text as it was.
        if (result == 0)
        {
            typeAnim = "gold";
        }
        else if (result == 1)
        {
            typeAnim = "key";
        }
        else if (result == 2)
        {
            typeAnim = "gift";
        }

        if (!string.IsNullOrEmpty(typeAnim))
        {
            // Track 1 layers the reveal over the dig on track 0; the text appears 0.2 s later.
            m_SpineBottle.state.SetAnimation(1, typeAnim, false);
            this.StartCoroutine(Util.Delay(delegate ()
            {
                m_TxtMoney.text = win;
            }, 0.2f));
        }
    }

    public override void DoReset()
    {
        base.DoReset();

        // All tracks are cleared first so a reveal left on track 1 does not stay over idle.
        m_SpineBottle.state.ClearTracks();
        m_SpineBottle.state.SetAnimation(0, "idle", false);

        m_GoGround.SetActive(false);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
