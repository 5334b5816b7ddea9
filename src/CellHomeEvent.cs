/*
 * Home-screen banner cell: SetData stores an event entry, enables the button unless the type is
 * NONE, and shows a default banner until a downloaded image replaces it. DoClick then joins a game
 * or opens a web view, depending on the entry's type.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellHomeEvent : MonoBehaviour
{
    [SerializeField] private Image m_ImgEvent;
    [SerializeField] private Button m_Button;

    private HomeEventData data;

    public void DoClick()
    {
        switch (data.type)
        {
            case (int)HomeEventType.EVENT_GAME:
                {
                    string gamecode = data.gamecode;
                    // Strips a leading "event", e.g. "eventXYZ" becomes "XYZ"; a bare "event"
                    // becomes empty and nothing is joined.
                    if (gamecode.StartsWith("event")) gamecode = gamecode.Substring("event".Length);
                    if (!string.IsNullOrEmpty(gamecode))
                    {
                        GameScene.DoJoinGame(gamecode);
                    }
                }
                break;

            case (int)HomeEventType.URL:
                {
                    // URL entries require login and stop here when NeedLoginFirst returns true.
                    if (PopupLogin.NeedLoginFirst()) return;
                    PopupWebview.Show(data.webUrl, false, null, "HomeEvent");
                }
                break;
            default: break;
        }
    }

    public void SetData(HomeEventData data)
    {
        this.data = data;
        m_Button.interactable = data.type != (int)HomeEventType.NONE;
        m_ImgEvent.sprite = Util.LoadSpriteHome("banner_default");
        // Stops an earlier download so a reused cell is not overwritten by a late image; a null
        // texture keeps the default banner.
        StopAllCoroutines();
        StartCoroutine(Util.LoadTexture2DFromUrl(data.imageUrl, (tex) =>
        {
            if (tex != null)
            {
                Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                m_ImgEvent.sprite = sp;
            }
        }));
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static Transform Load(Transform parent)
    {
        return Util.LoadPrefabWithParent("Prefabs/Home/CellHomeEvent", parent).transform;
    }
}
