/*
 * Plays short UI sound effects and one looping background track, loading each clip from Resources
 * by integer id and caching it per id. Initialise builds a pool of five UI AudioSources and one
 * background AudioSource as children of the manager. Update then ticks each pool item's own timer
 * so that PlayUIAudio can find a free one. PlayUISound and PlayBackgroundSound follow the same
 * lookup: the cache first, then the path table, otherwise a warning. DisableSound and EnableSound
 * share the isDisableSound flag, which gates UI sounds, and they also pause or resume the
 * background source.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : SingletonForMono<AudioManager>
{
	/// <summary>
	/// Only PlayUISound checks this flag; DisableSound silences background music by pausing it and
	/// setting its volume to zero instead.
	/// </summary>
	public bool isDisableSound
	{
		get;
		private set;
	}

	/// <summary>
	/// Size of the UI AudioSource pool built in Initialise, so at most this many UI sounds can
	/// overlap.
	/// </summary>
	private static readonly int uiSoundCount = 5;
	private static readonly int bgMusicCount = 1;
	/// <summary>
	/// Maps a sound id to its Resources path; an id missing from this table is reported with a
	/// warning and never played.
	/// </summary>
	private Dictionary<int, string> dicUISoundConfigPath;
	private Dictionary<int, string> dicBgMusicConfigPath;
	/// <summary>
	/// Display names per background id, read only by GetBackgroundSoundName.
	/// </summary>
	private Dictionary<int, string> dicBgMusicNameConfig;
	/// <summary>
	/// Clip caches, filled lazily the first time each id loads successfully.
	/// </summary>
	private Dictionary<int, AudioClip> dicUISoundSource;
	private Dictionary<int, AudioClip> dicBgMusicSource;
	private List<AudioSourceItem> lstAudioSource;
	private AudioSource audioBg;
	private float fOriBgAudioVolume;
	/// <summary>
	/// Id of the background track last handed to PlayBgAudio; it is set to -1 in Initialise so the
	/// first request for any other id is not skipped as a repeat.
	/// </summary>
	private int nCurBgAudio;

	/// <summary>
	/// Only the lookup tables are built here; the AudioSources are created in Initialise, and until
	/// then the play helpers find no pool or background source and return early.
	/// </summary>
	public AudioManager()
	{
		dicUISoundConfigPath = new Dictionary<int, string>(){
			{AudioConfig.buttonDefault, AudioPath.buttonDefault},
			{AudioConfig.buttonMobile, AudioPath.buttonMobile},
			{AudioConfig.showEnd, AudioPath.showEnd},
			{AudioConfig.showTips, AudioPath.showTips},
			{AudioConfig.showBubble, AudioPath.showBubble},
			{AudioConfig.girlChat, AudioPath.girlChat},
			{AudioConfig.qteRight, AudioPath.qteRight},
			{AudioConfig.qteWrong, AudioPath.qteWrong},
			{AudioConfig.cardBeginDrag, AudioPath.cardBeginDrag},
			{AudioConfig.cardEndDrag, AudioPath.cardEndDrag},
			{AudioConfig.scenarioCardAppear, AudioPath.scenarioCardAppear},
			{AudioConfig.dayCD, AudioPath.dayCD},
			{AudioConfig.cardTakeEffect, AudioPath.cardTakeEffect},
			{AudioConfig.debufGenerate, AudioPath.debufGenerate},
			{AudioConfig.bufGenerate, AudioPath.bufGenerate},
			{AudioConfig.debufDisappear, AudioPath.debufDisappear},
			{AudioConfig.wifiFixRight, AudioPath.wifiFixRight},
			{AudioConfig.handin, AudioPath.handin},
			{AudioConfig.catchDoll, AudioPath.catchDoll},
			{AudioConfig.cookFinish, AudioPath.cookFinish},
			{AudioConfig.interviewFinish, AudioPath.interviewFinish},
			{AudioConfig.takePictures, AudioPath.takePictures},
			{AudioConfig.drinkFinish, AudioPath.drinkFinish},
			{AudioConfig.cat1, AudioPath.cat1},
			{AudioConfig.cat2, AudioPath.cat2},
			{AudioConfig.cat3, AudioPath.cat3},
			{AudioConfig.cat4, AudioPath.cat4},
			{AudioConfig.clickMouse, AudioPath.clickMouse},
			{AudioConfig.openDoor, AudioPath.openDoor},
			{AudioConfig.egButton, AudioPath.egButton},
			{AudioConfig.egHatch, AudioPath.egHatch},
			{AudioConfig.egHitCandyRight, AudioPath.egHitCandyRight},
			{AudioConfig.egHitCandyWrong, AudioPath.egHitCandyWrong},
			{AudioConfig.egHitMonster, AudioPath.egHitMonster},
			{AudioConfig.egHitGirl, AudioPath.egHitGirl},
			{AudioConfig.egBattleSuccess, AudioPath.egBattleSuccess},
			{AudioConfig.egBattleFail, AudioPath.egBattleFail},
			{AudioConfig.egLotteryStart, AudioPath.egLotteryStart},
			{AudioConfig.egGetEgg, AudioPath.egGetEgg},
			{AudioConfig.egEggAward, AudioPath.egEggAward},
			{AudioConfig.startAnim, AudioPath.startAnim},
			{AudioConfig.buttonClick, AudioPath.buttonClick},
		};

		dicBgMusicConfigPath = new Dictionary<int, string>(){
			{AudioBackgroundConfig.menu, AudioPath.bgMenu},
			{AudioBackgroundConfig.firstAnimation, AudioPath.bgFirstAnimation},
			{AudioBackgroundConfig.level0, AudioPath.bgLevel0},
			{AudioBackgroundConfig.level1, AudioPath.bgLevel1},
			{AudioBackgroundConfig.level2, AudioPath.bgLevel2},
			{AudioBackgroundConfig.level3, AudioPath.bgLevel3},
			{AudioBackgroundConfig.level4, AudioPath.bgLevel4},
			{AudioBackgroundConfig.level5, AudioPath.bgLevel1},
			{AudioBackgroundConfig.eggGirl, AudioPath.bgEggGirl},
		};

		dicBgMusicNameConfig = new Dictionary<int, string>()
		{
			{AudioBackgroundConfig.menu, "登录界面"},
            {AudioBackgroundConfig.firstAnimation, "视频"},
            {AudioBackgroundConfig.level0, "序章"},
            {AudioBackgroundConfig.level1, "第一关"},
            {AudioBackgroundConfig.level2, "第二关"},
            {AudioBackgroundConfig.level3, "第三关"},
            {AudioBackgroundConfig.level4, "第四关"},
            {AudioBackgroundConfig.level5, "第五关"},
            {AudioBackgroundConfig.eggGirl, "蛋生少女"},
		};

		dicUISoundSource = new Dictionary<int, AudioClip>();
		dicBgMusicSource = new Dictionary<int, AudioClip>();
	}

	protected override void Initialise()
	{
		base.Initialise();
		nCurBgAudio = -1;
		isDisableSound = false;
		lstAudioSource = new List<AudioSourceItem>();
		GameObject goUISoundNode = new GameObject("UISound");
		goUISoundNode.transform.SetParent(this.transform, false);
        // Each pool item gets its own child GameObject, named AudioSource0 to AudioSource4, under
        // the UISound node.
        for (int i = 0; i < AudioManager.uiSoundCount; i++)
		{
			GameObject goAudioSource = new GameObject("AudioSource" + i.ToString());
			goAudioSource.transform.SetParent(goUISoundNode.transform, false);
			AudioSource audioSrc = goAudioSource.AddComponent<AudioSource>();
			AudioSourceItem item = new AudioSourceItem(i, audioSrc);
			lstAudioSource.Add(item);
		}

		GameObject goBackgroundNode = new GameObject("Background");
		goBackgroundNode.transform.SetParent(this.transform, false);
		GameObject goBgAudio = new GameObject("AudioSource");
		goBgAudio.transform.SetParent(goBackgroundNode.transform, false);
		this.audioBg = goBgAudio.AddComponent<AudioSource>();
		// Looping keeps the background track repeating until PlayBgAudio replaces its clip.
		this.audioBg.loop = true;
		// Saves the AudioSource's starting volume so that EnableSound can restore it after
		// DisableSound has set it to 0.
		fOriBgAudioVolume = this.audioBg.volume;
	}

	void Update()
	{
		// Returns early if the pool has not been built yet.
		if (null == lstAudioSource)
		{
			return;
		}

		for (int i = 0; i < lstAudioSource.Count; i++)
		{
			// Each item counts down its own timer here; without this tick no item would ever be
			// marked free, and PlayUIAudio would find no source after five sounds.
			lstAudioSource[i].OnUpdate();
		}
	}

	/// <summary>
	/// The volume, 0.5 by default, is written to the chosen AudioSource on every play, so each
	/// sound sets its own level.
	/// </summary>
	public void PlayUISound(int id, float volume = 0.5f)
	{
		if (isDisableSound)
		{
			return;
		}

		AudioClip clip;
		// A cached entry that is null is reloaded from its path and played but not stored back; a
		// missing entry is loaded and cached only when the load returns a clip.
		if (dicUISoundSource.TryGetValue(id, out clip))
		{
			if (null != clip) // 从缓存里边得到音频
			{
				PlayUIAudio(clip, volume);
			}
			else // 缓存列表中有记录但是却是null，重新从Resource读取
			{
				string strPath;

				if (dicUISoundConfigPath.TryGetValue(id, out strPath))
				{
					// If this load returns null, PlayUIAudio still passes it on, and
					// AudioSourceItem.PlayAudio ignores it without logging a warning.
					clip = Resources.Load<AudioClip>(strPath);
					PlayUIAudio(clip, volume);
				}
				else
				{
					Debug.LogWarning("Can not find music effect path! id: " + id);
				} 
			}
		}
		else
		{
			string strPath;

			if (dicUISoundConfigPath.TryGetValue(id, out strPath))
			{
				clip = Resources.Load<AudioClip>(strPath);
				if (null != clip)
				{
					dicUISoundSource.Add(id, clip);
					PlayUIAudio(clip, volume);
				}
				else
				{
					Debug.LogWarning("Can not load music effect! id: " + id + " path: " + strPath);
				}

			}
			else
			{
				Debug.LogWarning("Can not find music effect path! id: " + id);
			}
		}
	}

	public void PlayBackgroundSound(int id)
	{
		// A request for the track already marked current does nothing, so repeated calls with the
		// same id do not restart the music from the beginning.
		if (nCurBgAudio == id)
		{
			return;
		}

		AudioClip clip;
		if (dicBgMusicSource.TryGetValue(id, out clip))
		{
			if (null != clip) // 从缓存里边得到音频
			{
				// nCurBgAudio is set only on the paths that call PlayBgAudio; the warning paths
				// keep the previous id and leave the current music playing.
				nCurBgAudio = id;
				PlayBgAudio(clip);
			}
			else // 缓存列表中有记录但是却是null，重新从Resource读取
			{
				string strPath;

				if (dicBgMusicConfigPath.TryGetValue(id, out strPath))
				{
					clip = Resources.Load<AudioClip>(strPath);
					nCurBgAudio = id;
					PlayBgAudio(clip);
				}
				else
				{
					Debug.LogWarning("Can not find background music path! id: " + id);
				} 
			}
		}
		else
		{
			string strPath;

			if (dicBgMusicConfigPath.TryGetValue(id, out strPath))
			{
				clip = Resources.Load<AudioClip>(strPath);
				if (null != clip)
				{
					dicBgMusicSource.Add(id, clip);
					nCurBgAudio = id;
					PlayBgAudio(clip);
				}
				else
				{
					Debug.LogWarning("Can not load background music! id: " + id + " path: " + strPath);
				}
			}
			else
			{
				Debug.LogWarning("Can not find background music path! id: " + id);
			}
		}
	}


	/// <summary>
	/// Clears the flag, resumes the paused background source and restores the starting volume saved
	/// in Initialise.
	/// </summary>
	public void EnableSound()
	{
		isDisableSound = false;
		UnPauseBackgroundSound();
		SetBackgroundAudioVolume(fOriBgAudioVolume);
	}

	/// <summary>
	/// Zeroing the volume as well as pausing means that a track started by PlayBackgroundSound
	/// while sound is disabled plays silently until EnableSound runs.
	/// </summary>
	public void DisableSound()
	{
		isDisableSound = true;
		PauseBackgroundSound();
		SetBackgroundAudioVolume(0);
	}

	//暂停背景音乐
	public void PauseBackgroundSound()
	{
		if (null == this.audioBg)
		{
			return;
		}
		audioBg.Pause();
	}

	public void UnPauseBackgroundSound()
	{
		if (null == this.audioBg)
		{
			return;
		}
		audioBg.UnPause();
	}
		
	/// <summary>
	/// Activates or deactivates the background GameObject itself, regardless of the isDisableSound
	/// flag.
	/// </summary>
	public void EnableBackgroundSound(bool isEnable)
	{
		if (null == this.audioBg)
		{
			return;
		}
		this.audioBg.gameObject.SetActive(isEnable);
	}

	public string GetBackgroundSoundName(int id)
	{
		// On a miss, TryGetValue overwrites str with null, so an unknown id returns null rather
		// than the empty string.
		string str = string.Empty;
		dicBgMusicNameConfig.TryGetValue(id, out str);
		return str;
	}

	private void SetBackgroundAudioVolume(float fValue)
	{
		if (null == audioBg)
		{
			return;
		}
		audioBg.volume = fValue;
	}

	private void PlayUIAudio(AudioClip clip, float volume = 0.5f)
	{
		if (null == lstAudioSource)
		{
			return;
		}

		// Takes the first item whose timer has run out; if all five are still marked as playing,
		// the sound is dropped.
		for (int i = 0; i < lstAudioSource.Count; i++)
		{
			if (!lstAudioSource[i].isPlaying)
			{
				lstAudioSource[i].PlayAudio(clip, volume);
				break;
			}
		}
	}

	private void PlayBgAudio(AudioClip clip)
	{
		if (null == this.audioBg)
		{
			return;
		}
		// Setting the clip and calling Play restarts playback from the start, and the loop flag
		// set in Initialise stays on.
		this.audioBg.clip = clip;
		this.audioBg.Play();
	}

	/// <summary>
	/// Wraps one pooled AudioSource and decides whether it is busy by counting down the clip's
	/// length, without querying the AudioSource.
	/// </summary>
	public class AudioSourceItem
	{
		private int id;

		public bool isPlaying{
			get;
			private set;
		}

		private float timer;
		private AudioSource audioSource;

		public AudioSourceItem(int nID, AudioSource src)
		{
			id = nID;
			audioSource = src;
		}

		public void PlayAudio(AudioClip clip, float volume = 0.5f)
		{
			// A null clip leaves the item free and its previous clip unchanged.
			if (null == clip)
			{
				return;
			}
			audioSource.clip = clip;
			audioSource.volume = volume;
			audioSource.Play();
			// Example: a 1.5 second clip keeps isPlaying true until about 1.5 seconds of unscaled
			// frame time have passed in OnUpdate.
			timer = clip.length;
			isPlaying = true;
		}

		public void OnUpdate()
		{
			if (isPlaying)
			{
				// Unscaled delta time keeps the countdown running while Time.timeScale is 0, so
				// pooled sources still become free during a pause.
				timer -= Time.unscaledDeltaTime;
				if (0 >= timer)
				{
					isPlaying = false;
					// Resets a negative overshoot back to 0.
					timer = 0;
				}
			}
		}
	}
}
