/*
 * Fills a jackpot-winner row with the display name (the username when the screenname is empty),
 * the game name from its code, the formatted money, VIP and default avatar. It then shows a sprite
 * already cached on the data, or downloads one from the avatar URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellHomeTopJackpot : MonoBehaviour
{
    [SerializeField]
    private IAvatar m_Avatar;
    [SerializeField]
    private Text m_TxtName, m_TxtGame, m_TxtMoney;

    public void SetData(HomeTopJackpotData data)
    {
        m_TxtName.text = string.IsNullOrEmpty(data.screenname) ? data.username : data.screenname;
        m_TxtGame.text = Util.GetNameFromCode(data.gamecode, true);
        m_TxtMoney.text = Util.FormatKoinK(data.money);
        m_Avatar.LoadVip(data.vip);
        m_Avatar.LoadDefaultAvatar(data.gender);
        string urlAvatar = data.avatarUrl;
        Sprite spriteAvatar = data.spriteUrl;
        if (spriteAvatar != null)
        {
            m_Avatar.SetAvatarSprite(spriteAvatar, false);
        }
        else if (!string.IsNullOrEmpty(urlAvatar))
        {
            m_Avatar.LoadHttpAvatar(urlAvatar, (sp) =>
            {
                // Caches the downloaded sprite on the data, so a later SetData with the same
                // object skips the download.
                data.spriteUrl = sp;
            });
        }

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
