using UnityEngine;

/// <summary>
/// The music and effect switches, kept in PlayerPrefs. A component of the NetHandler prefab, so it
/// lives as long as NetHandler does. There is no audio here: PlaySFX only records the name of the
/// effect it would play, a plain stand-in for the speaker.
/// </summary>
public class SoundHandler : MonoBehaviour
{
    #region Fields / Properties
    private const string KEY_MUSIC = "key_music";
    private const string KEY_SFX = "key_sfx";

    public static SoundHandler main { get; private set; }

    /// <summary>
    /// Both are on until the player turns them off.
    /// </summary>
    public bool isMusicOn { get { return PlayerPrefs.GetInt(KEY_MUSIC, 1) == 1; } }
    public bool isSFXOn { get { return PlayerPrefs.GetInt(KEY_SFX, 1) == 1; } }

    /// <summary>
    /// The last effect played while effects were on; "" before any.
    /// </summary>
    public string lastSFX { get; private set; } = "";
    #endregion

    #region Methods
    public void OnOffMusic()
    {
        PlayerPrefs.SetInt(KEY_MUSIC, isMusicOn ? 0 : 1);
    }

    public void OnOffSFX()
    {
        PlayerPrefs.SetInt(KEY_SFX, isSFXOn ? 0 : 1);
    }

    /// <summary>
    /// Nothing sounds here, so a looping effect is recorded like any other.
    /// </summary>
    public void PlaySFX(string name, bool loop = false)
    {
        if (isSFXOn)
        {
            lastSFX = name;
        }
    }
    #endregion

    #region Unity's
    void Awake()
    {
        main = this;
    }
    #endregion
}
