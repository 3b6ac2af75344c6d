/*
 * Plays background music and sound effects through two AudioSources, one for music and one for
 * effects. GameConfig.enableMusic and GameConfig.enableSound gate every play call.
 * InitFromSettings loads those flags from PlayerPrefs, and the two Switch methods flip them,
 * update the button labels and save the new value. Every effect first sets the shared
 * srcEffects.volume from GameConfig.volumeMain. A last-seconds countdown is started by
 * PlayLastSeconds, then kept ticking by Update on a fixed interval until it runs out or
 * StopPlayLastSeconds clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundMngrBeh : MonoBehaviour {

    /// <summary>
    /// Fraction of the main volume used for tile-shift sounds, so they play at 0.2 of the normal
    /// level.
    /// </summary>
    static float volumeTileShift = 0.2f;

    public GameObject btnSounds;
    public GameObject btnMusic;
    public AudioSource srcMusic;
    public AudioSource srcEffects;
    public AudioClip sndButtonClick;
    public AudioClip sndFailShut1;
    public AudioClip sndFailShut2;
    public AudioClip sndNewBestScore;
    public AudioClip sndLowScore;
    public AudioClip sndTilesBump;
    public AudioClip sndTileShift1;
    public AudioClip sndTileShift2;
    public AudioClip sndHatFall;
    public AudioClip[] sndTileComplete;
    public AudioClip sndPlayStart;
    public AudioClip sndGameWin;
    public AudioClip sndBetterTime;
    public AudioClip sndBadTimeOrScore;
    public AudioClip sndLastSeconds;
    public AudioClip sndGameLose;
    public AudioClip sndCampProgress;
    public AudioClip musMenu;
    public AudioClip musPlayChild;
    public AudioClip musPlayYoung;
    public AudioClip musPlayWork;
    public AudioClip musPlayOld;
    public AudioClip musPlayNewChild;
    public AudioClip musPlayNeon;
    public AudioClip musPlayNotes;

    /// <summary>
    /// Ticks still owed by the countdown; any value above zero means Update is running it.
    /// </summary>
    int lastSecsCounter;
    /// <summary>
    /// Seconds between countdown ticks; it reloads the timer after every tick.
    /// </summary>
    static float lastSecsShotTime = 1.004f;
    /// <summary>
    /// Time left until the next tick, counted down by Update.
    /// </summary>
    float lastSecsTime;

    /// <summary>
    /// A missing key defaults to 1 (on); any stored value other than 1 counts as off.
    /// </summary>
    public void InitFromSettings() {
        int m = PlayerPrefs.GetInt("music", 1);
        if (m == 1) {
            btnMusic.GetComponentInChildren<Text>().text = "MUSIC: ON";
            GameConfig.enableMusic = true;
        } else {
            btnMusic.GetComponentInChildren<Text>().text = "MUSIC: OFF";
            GameConfig.enableMusic = false;
        }
        int s = PlayerPrefs.GetInt("sounds", 1);
        if (s == 1) {
            btnSounds.GetComponentInChildren<Text>().text = "SOUNDS: ON";
            GameConfig.enableSound = true;
        } else {
            btnSounds.GetComponentInChildren<Text>().text = "SOUNDS: OFF";
            GameConfig.enableSound = false;
        }
    }

    public void SwitchMusic() {
        GameConfig.enableMusic = !GameConfig.enableMusic;
        if (GameConfig.enableMusic) {
            btnMusic.GetComponentInChildren<Text>().text = "MUSIC: ON";
            // Turning music back on always starts the menu track at once, whatever was playing
            // before.
            PlayMenuMusic(0.0f);
            PlayerPrefs.SetInt("music", 1);
        } else {
            btnMusic.GetComponentInChildren<Text>().text = "MUSIC: OFF";
            srcMusic.Stop();
            PlayerPrefs.SetInt("music", 0);
        }
    }

    public void SwitchSounds() {
        GameConfig.enableSound = !GameConfig.enableSound;
        if (GameConfig.enableSound) {
            btnSounds.GetComponentInChildren<Text>().text = "SOUNDS: ON";
            // Plays the start clip right away when sounds are enabled.
            PlayGameStart();
            PlayerPrefs.SetInt("sounds", 1);
        } else {
            btnSounds.GetComponentInChildren<Text>().text = "SOUNDS: OFF";
            srcEffects.Stop();
            PlayerPrefs.SetInt("sounds", 0);
        }
    }

    public void PlayMenuMusic(float delay) {
        if (GameConfig.enableMusic) {
            srcMusic.clip = musMenu;
            srcMusic.PlayDelayed(delay);
        }
    }

    /// <summary>
    /// An enum value with no case of its own falls through default to the Old track.
    /// </summary>
    public void PlayLevelMusic(LevelMusic lvlMus, float delay) {
        if (GameConfig.enableMusic) {
            switch (lvlMus) {
                default:
                case LevelMusic.Old:
                    srcMusic.clip = musPlayOld;
                    break;
                case LevelMusic.Child:
                    srcMusic.clip = musPlayChild;
                    break;
                case LevelMusic.Young:
                    srcMusic.clip = musPlayYoung;
                    break;
                case LevelMusic.Notes:
                    srcMusic.clip = musPlayNotes;
                    break;
                case LevelMusic.Neon:
                    srcMusic.clip = musPlayNeon;
                    break;
                case LevelMusic.Work:
                    srcMusic.clip = musPlayWork;
                    break;
                case LevelMusic.NewChild:
                    srcMusic.clip = musPlayNewChild;
                    break;
            }
            srcMusic.PlayDelayed(delay);
        }
    }

    public void StopMusic() {
        srcMusic.Stop();
    }

    public void PlayButtonClick() {
        if (GameConfig.enableSound) {
            srcEffects.volume = GameConfig.volumeMain;
            srcEffects.PlayOneShot(sndButtonClick);
        }
    }

    public void PlayFailShut2() {
        if (GameConfig.enableSound) {
            srcEffects.volume = GameConfig.volumeMain;
            srcEffects.PlayOneShot(sndFailShut2);
        }
    }

    public void PlayFailShut1() {
        if (GameConfig.enableSound) {
            srcEffects.volume = GameConfig.volumeMain;
            srcEffects.PlayOneShot(sndFailShut1);
        }
    }

	public void PlayNewBestScore()
	{
		if (GameConfig.enableSound) {
			srcEffects.volume = GameConfig.volumeMain;
			srcEffects.PlayOneShot(sndNewBestScore);
		}
	}

	public void PlayLowScore(float delay)
	{
		if (GameConfig.enableSound) {
			srcEffects.volume = GameConfig.volumeMain;
			// A positive delay needs PlayDelayed, which plays the source's own clip. Assigning it
			// replaces any clip queued by an earlier delayed call on srcEffects. Zero or a
			// negative delay uses PlayOneShot instead, which leaves the clip alone.
			if (delay > 0.0f) {
				srcEffects.clip = sndLowScore;
				srcEffects.PlayDelayed(delay);
			} else {
				srcEffects.PlayOneShot(sndLowScore);
			}
		}
	}

	public void PlayTilesBump()
	{
		if (GameConfig.enableSound) {
			srcEffects.volume = GameConfig.volumeMain;
			srcEffects.PlayOneShot(sndTilesBump);
		}
	}

    public void PlayTileShift() {
        if (GameConfig.enableSound) {
            // Volume is a property of the shared source, so this lowered level stays until the
            // next effect sets it back to volumeMain.
            srcEffects.volume = GameConfig.volumeMain * volumeTileShift;
            // The integer overload of Random.Range excludes its upper bound, so indx is 0 or 1
            // with even odds.
            int indx = Random.Range(0, 2);
            if (indx == 0) {
                srcEffects.PlayOneShot(sndTileShift1);
            } else {
                srcEffects.PlayOneShot(sndTileShift2);
            }
        }
    }

    public void PlayHatFall(float delay) {
        if (GameConfig.enableSound) {
            srcEffects.volume = GameConfig.volumeMain;
            if (delay > 0.0f) {
                srcEffects.clip = sndHatFall;
                srcEffects.PlayDelayed(delay);
            } else {
                srcEffects.PlayOneShot(sndHatFall);
            }
        }
    }

    public void PlayTileComplete() {
		// The Length check keeps Random.Range(0, 0) from indexing an empty array.
		if (GameConfig.enableSound && sndTileComplete.Length > 0) {
			srcEffects.volume = GameConfig.volumeMain;
			int indx = Random.Range(0, sndTileComplete.Length);
			srcEffects.PlayOneShot(sndTileComplete[indx]);
		}
	}

    public void PlayGameStart() {
		if (GameConfig.enableSound) {
			srcEffects.volume = GameConfig.volumeMain;
			srcEffects.PlayOneShot(sndPlayStart);
		}
	}

	public void PlayGameWin()
	{
		if (GameConfig.enableSound) {
			srcEffects.volume = GameConfig.volumeMain;
			srcEffects.PlayOneShot(sndGameWin);
		}
	}

	public void PlayGameLose()
	{
		if (GameConfig.enableSound) {
			srcEffects.volume = GameConfig.volumeMain;
			srcEffects.PlayOneShot(sndGameLose);
		}
	}

	public void PlayBadTimeOrScore(float delay)
	{
		if (GameConfig.enableSound) {
			srcEffects.volume = GameConfig.volumeMain;
			if (delay > 0.0f) {
				srcEffects.clip = sndBadTimeOrScore;
				srcEffects.PlayDelayed(delay);
			} else {
				srcEffects.PlayOneShot(sndBadTimeOrScore);
			}
		}
	}

	public void PlayBetterTime(float delay)
	{
		if (GameConfig.enableSound) {
			srcEffects.volume = GameConfig.volumeMain;
			if (delay > 0.0f) {
				srcEffects.clip = sndBetterTime;
				srcEffects.PlayDelayed(delay);
			} else {
				srcEffects.PlayOneShot(sndBetterTime);
			}
		}
	}

	public void PlayLastSeconds(int secs) {
		if (GameConfig.enableSound) {
			if (secs <= 0) {
                Debug.LogError("Wrong number of last seconds.");
				return;
			}
			// A countdown already running is not restarted or extended by further calls.
			if (lastSecsCounter > 0) {
				return;
			}
			srcEffects.volume = GameConfig.volumeMain;
			// Example with secs = 3: this tick plays now, then Update plays one after about 1.004
			// s and another after about 2.008 s. On the third expiry the counter reaches 0 and
			// nothing plays, so three ticks sound in all.
			lastSecsCounter = secs;
			lastSecsTime = lastSecsShotTime;
			srcEffects.PlayOneShot(sndLastSeconds);
		}
	}

	public void PlayCampProgress()
	{
		if (GameConfig.enableSound) {
			srcEffects.volume = GameConfig.volumeMain;
			srcEffects.PlayOneShot(sndCampProgress);
		}
	}

	/// <summary>
	/// Setting the counter to zero makes Update stop ticking from the next frame.
	/// </summary>
	public void StopPlayLastSeconds() {
		lastSecsCounter = 0;
	}

	void Start () {	}

	void Update () {

		if (lastSecsCounter > 0) {
			lastSecsTime -= Time.deltaTime;
			bool needPlay = false;
            // A loop rather than an if, so one long frame can use up several intervals. Even then,
            // at most one tick plays for that frame.
            while (lastSecsTime < 0) {
				lastSecsTime += lastSecsShotTime;
				lastSecsCounter--;
				needPlay = true;
			}
			if (needPlay) {
				if (lastSecsCounter <= 0) {
					lastSecsCounter = 0;
					lastSecsTime = 0.0f;
				} else {
					srcEffects.volume = GameConfig.volumeMain;
					// The timer is reloaded to a full interval, not left at the remainder from the
					// loop, so the next tick is timed from this frame.
					lastSecsTime = lastSecsShotTime;
					srcEffects.PlayOneShot(sndLastSeconds);
				}
			}
		}
	}
}
