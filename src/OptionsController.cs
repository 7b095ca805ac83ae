/*
 * Drives the options panel. OnEnable slides the panel in from above, fades the background from
 * almost transparent to half alpha, pauses the grid during MainGame and loads both sliders from
 * PlayerPrefs. The slider handlers push each change to AudioManager and PlayerPrefs straight away.
 * CloseOptions plays the animation in reverse, and an iTween callback to FinishClose then
 * deactivates the object. Other handlers save the chosen language, save and quit, or reset the
 * profile, and each of these reloads the title screen.
 */
using UnityEngine;

public class OptionsController : MonoBehaviour {

	public GameObject mMusicSlider;
	public GameObject mSFXSlider;
	public GameObject mTitleGroup;
	public GameObject mResetButtonGroup;
	public GameObject mResetProfilePopup;
	public GameObject mLocalizationGroup;

	public GameObject mMoveGroup;

	public GameObject mBackground;

	/// <summary>
	/// Gates the punch sound in OnSFXSliderChange, so only changes made by the user are heard.
	/// </summary>
	private bool mbAllowPunch;

	public const float kTransitionTime = 0.5f;

	void OnEnable () {
		// Kept false while the sliders are set from PlayerPrefs below, so any change handler those
		// assignments trigger plays no punch sound.
		mbAllowPunch = false;
		AudioManager.GetInstance().PlaySE("MenuOpen", Vector3.zero, false);
		if(Application.loadedLevelName.Equals("MainGame"))
		{
			Grid.GetInstance().Pause(true);
		}

		// Starts 700 units above its resting place and tweens down to local y 0 over
		// kTransitionTime.
		mMoveGroup.transform.localPosition = new Vector3(0, 700, 0);

		iTween.MoveTo(mMoveGroup, iTween.Hash("y", 0f, "time", kTransitionTime, "isLocal", true));

		TweenColor colorChanger = mBackground.GetComponent<TweenColor>();
		if(colorChanger == null)
		{
			colorChanger = mBackground.AddComponent<TweenColor>();
		}
		colorChanger.duration = kTransitionTime;
		Color newAlphaColor = Color.white;
		newAlphaColor.a = 0.001f;
		colorChanger.from = newAlphaColor;
		newAlphaColor.a = 0.5f;
		colorChanger.to = newAlphaColor;
		// Matches the sprite to the tween's start alpha so nothing flashes before the fade begins.
		// Reset then restarts the tween with the new from and to values.
		mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.001f;
		colorChanger.enabled = true;
		colorChanger.Reset();

		mMusicSlider.GetComponent<UISlider>().sliderValue = PlayerPrefs.GetFloat("MusicVolume");
		mSFXSlider.GetComponent<UISlider>().sliderValue = PlayerPrefs.GetFloat("SFXVolume");

		mbAllowPunch = true;

		// The title group shows only in MainGame, and the reset and language controls only outside
		// it. The localization group is optional, so it is null-checked.
		mTitleGroup.SetActive(Application.loadedLevelName.Equals("MainGame"));
		mResetButtonGroup.SetActive(!Application.loadedLevelName.Equals("MainGame"));

		if(mLocalizationGroup != null)
		{
			mLocalizationGroup.SetActive(!Application.loadedLevelName.Equals("MainGame"));
		}
	}

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Saves the choice and reloads the localization settings before restarting at the title
	/// screen, so the next scene loads in the new language.
	/// </summary>
	void JapaneseButton()
	{
		PlayerPrefs.SetString("CurrentLocalization", "Japanese");
		PlayerPrefs.Save();
		LocalizationManager.GetInstance().ReloadLocalizationSettings();

		Application.LoadLevel("TitleScreen");
	}

	void EnglishButton()
	{
		PlayerPrefs.SetString("CurrentLocalization", "English");
		PlayerPrefs.Save();
		LocalizationManager.GetInstance().ReloadLocalizationSettings();
		
		Application.LoadLevel("TitleScreen");
	}

	void OnMusicSliderChange()
	{
		// Applied to the audio manager and saved at once. Cancelling does not restore an earlier
		// value.
		AudioManager.GetInstance().mMasterBGMVolume = mMusicSlider.GetComponent<UISlider>().sliderValue;
		PlayerPrefs.SetFloat("MusicVolume", mMusicSlider.GetComponent<UISlider>().sliderValue);
	}

	void OnSFXSliderChange()
	{
		AudioManager.GetInstance().mMasterSEVolume = mSFXSlider.GetComponent<UISlider>().sliderValue;
		PlayerPrefs.SetFloat("SFXVolume", mSFXSlider.GetComponent<UISlider>().sliderValue);

		if(mbAllowPunch)
		{
			AudioManager.GetInstance().PlaySE("punch", false);
		}
	}

	/// <summary>
	/// Closes at once, with no slide-out animation, unlike CloseOptions.
	/// </summary>
	void ApplyOptions()
	{
		PlayerPrefs.SetFloat("MusicVolume", mMusicSlider.GetComponent<UISlider>().sliderValue);
		PlayerPrefs.SetFloat("SFXVolume", mSFXSlider.GetComponent<UISlider>().sliderValue);
		AudioManager.GetInstance().SetVolumeFromPlayerPrefs();
		UnpauseGrid();
		gameObject.SetActive(false);
	}

	void UnpauseGrid()
	{
		// Only unpauses when no level-up dialogue or NPC panel is open. Otherwise closing the
		// options would resume play beneath that dialogue.
		if(Application.loadedLevelName.Equals("MainGame") && !Grid.GetInstance().mLevelUpDialogue.activeSelf && !InGameUIController.GetInstance().mNPCGroup.activeSelf)
		{
			Grid.GetInstance().Pause(false);
		}
	}

	void CloseOptions()
	{
		UnpauseGrid();

		AudioManager.GetInstance().SetVolumeFromPlayerPrefs();

		TweenColor colorChanger = mBackground.GetComponent<TweenColor>();
		if(colorChanger == null)
		{
			colorChanger = mBackground.AddComponent<TweenColor>();
		}
		colorChanger.duration = kTransitionTime;
		Color newAlphaColor = Color.white;
		newAlphaColor.a = 0.5f;
		colorChanger.from = newAlphaColor;
		newAlphaColor.a = 0.001f;
		colorChanger.to = newAlphaColor;
		mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.5f;
		colorChanger.enabled = true;
		colorChanger.Reset();

		// Slides the panel down to y -700. FinishClose runs when the tween completes, so the
		// object stays active until the animation ends.
		iTween.MoveTo(mMoveGroup, iTween.Hash("y", -700f, "time", kTransitionTime, "isLocal", true, "OnCompleteTarget", gameObject, "OnComplete", "FinishClose"));

		AudioManager.GetInstance().PlaySE("MenuClose", Vector3.zero, false);
		mbAllowPunch = false;
	}

	public void FinishClose()
	{
		gameObject.SetActive(false);
	}

	void QuitToTitle()
	{
		// Saves before the scene changes, while the game state still exists.
		SerializeManager.GetInstance().SaveGame();
		AudioManager.GetInstance().StopBGM();
		Application.LoadLevel("TitleScreen");
	}

	void OpenResetProfile()
	{
		mResetProfilePopup.SetActive(true);
	}

	void CloseResetProfile()
	{
		mResetProfilePopup.SetActive(false);
	}

	void ResetData()
	{
		SerializeManager.GetInstance().ResetProfile();
		Application.LoadLevel("TitleScreen");
	}
}
