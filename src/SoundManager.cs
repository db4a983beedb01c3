/*
 * Plays the game's one-shot sounds and owns the global mute state. Once in Start, and on every
 * scene load except the one named "Loading", it hooks a click sound onto every Button under
 * MainCanvas and restores the saved mute flag. After a scene load it also wires the mute and
 * unmute buttons to Mute. Mute is a toggle: it switches mixer snapshots, shows the button set that
 * matches the new state and saves that state to PlayerPrefs. For that reason the restore step
 * stores the inverted flag and lets Mute flip it back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public AudioMixer mainMixer;
    public AudioSource click;
	public AudioSource shutter;
	public AudioSource buy;
	public AudioSource addMoney;
	public AudioSource popout;
    public AudioMixerSnapshot muteSnapshot;
    public AudioMixerSnapshot unmuteSnapshot;
    public bool mute = true;
	private static SoundManager instance;
	public List<GameObject> muteButtons;
	public List<GameObject> unmuteButtons;

	/// <summary>
	/// Finds the SoundManager in the scene on first access and caches it; the result stays null if
	/// there is none.
	/// </summary>
	public static SoundManager Instance{
		get{
			if(instance==null){
				instance = FindObjectOfType(typeof(SoundManager))as SoundManager;
			}
			return instance;
		}
	}

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

	public void PlayShutter()
	{
		shutter.GetComponent<AudioSource>().Play();
	}

	public void PlayBuy()
	{
		buy.GetComponent<AudioSource>().Play();
	}

	public void PlayPopout()
	{
		popout.GetComponent<AudioSource>().Play();
	}

	public void PlayAddMoney()
	{
		addMoney.GetComponent<AudioSource>().Play();
	}
    public void PlayThumbnail() {
        ClickAudio();
    }
    void OnLevelFinishedLoading(Scene s, LoadSceneMode m)
    {
        if (s.name != "Loading")
        {
            foreach (GameObject o in muteButtons)
            {
                if (o != null)
                {
                    o.transform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { Mute(); });
                }
            }
            foreach (GameObject o in unmuteButtons)
            {
                if (o != null)
                {
                    o.transform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { Mute(); });
                }
            }

            if (GameObject.Find("MainCanvas") != null)
            {
                Transform root = GameObject.Find("MainCanvas").transform;
                SetSoundClickOnAllButtons(root);
            }

            // A saved "True" parses to true and is negated to false, and the Mute call below turns
            // it back to true, selecting the mute snapshot. With no saved key, the field default
            // true is flipped to false, so a first run starts unmuted.
            if (PlayerPrefs.HasKey("mute"))
            {
                mute = !bool.Parse(PlayerPrefs.GetString("mute"));
            }
            Mute();
        }
    }

    void Awake ()
    {
	}

	void Start()
	{
		// Start needs an object named MainCanvas in the scene.
		Transform root = GameObject.Find("MainCanvas").transform;
		SetSoundClickOnAllButtons(root);

		if (PlayerPrefs.HasKey ("mute")) {
			mute = !bool.Parse (PlayerPrefs.GetString ("mute"));
		}
		Mute ();
	}

	/// <summary>
	/// Walks the hierarchy depth first and adds the click sound to root and to every descendant
	/// that has a Button, inactive ones included.
	/// </summary>
	private void SetSoundClickOnAllButtons(Transform root)
	{
		if (root.GetComponent<UnityEngine.UI.Button>() != null)
		{
			root.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=> { ClickAudio(); });
		}

		foreach (Transform child in root)
		{
			SetSoundClickOnAllButtons(child);
		}
	}

	public void ClickAudio()
	{
		click.Play ();
	}

    public void Mute()
    {
        Debug.Log(transform.name);
        mute = !mute;
        if(mute)
        {
            muteSnapshot.TransitionTo(.1f);
        }
        else
        {
            unmuteSnapshot.TransitionTo(.1f);
        }
        // Mute buttons are visible only while muted and unmute buttons only while sound is on;
        // null entries are skipped.
        foreach(GameObject o in muteButtons)
        {
            if(o!=null)
                o.SetActive(mute);
        }
        foreach (GameObject o in unmuteButtons)
        {
            if (o != null)
                o.SetActive(!mute);
        }
        PlayerPrefs.SetString("mute", mute.ToString());
    }
}
