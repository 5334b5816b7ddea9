/*
 * Wires two optional on/off buttons to SoundHandler.main, so that a click toggles music or sound
 * effects and then draws the button from the handler's new flag. Both buttons are hidden while
 * ISocket.isOnSvTestOrSubmit is true.
 */
using UnityEngine;

public class ButtonSoundControl : MonoBehaviour
{
	[SerializeField]
	private ButtonOnOff m_ButtonMusic;

	[SerializeField]
	private ButtonOnOff m_ButtonSfx;

	private void Awake()
	{
		if (m_ButtonMusic != null)
		{
			m_ButtonMusic.SetOnClickCallback((string id) =>
			{
				SoundHandler.main.OnOffMusic();
				m_ButtonMusic.Turn(SoundHandler.main.isMusicOn);
			});
			m_ButtonMusic.SetActive(!ISocket.isOnSvTestOrSubmit);
		}
		if (m_ButtonSfx != null)
		{
			m_ButtonSfx.SetOnClickCallback((string id) =>
			{
				SoundHandler.main.OnOffSFX();
				m_ButtonSfx.Turn(SoundHandler.main.isSFXOn);
			});
			m_ButtonSfx.SetActive(!ISocket.isOnSvTestOrSubmit);
		}
	}

	/// <summary>
	/// Unity calls Start after Awake, so the buttons show the current sound state before any click.
	/// </summary>
	private void Start()
	{
		if (m_ButtonMusic != null)
		{
			m_ButtonMusic.Turn(SoundHandler.main.isMusicOn);
		}
		if (m_ButtonSfx != null)
		{
			m_ButtonSfx.Turn(SoundHandler.main.isSFXOn);
		}
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
	}
}
