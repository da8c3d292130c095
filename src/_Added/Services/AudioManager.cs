using UnityEngine;

// Music, sounds and their parameters, by event name, and the groups' (Master, BGM, SFX, UI) mute and volume, kept as settings.
public class AudioManager : MonoBehaviour
{

	private const string MasterGroup = "Master";

	public static AudioManager Instance { get; private set; }

	public AudioManager()
	{
		Instance = this;
	}

	public static AudioManager GetInstance() { return Instance; }

	public string CurrentMusic { get; private set; }

	public void PlayMusic(string name)
	{
		// Asking for the current music again does nothing. Null or empty leaves the current music
		// as it is.
		if (string.IsNullOrEmpty(name) || name == CurrentMusic) return;
		CurrentMusic = name;
		Debug.LogFormat("[Audio] music {0}", name);
	}

	public void PlayBgm(string name) { PlayMusic(name); }
	public void PlayBGMSafe(string name) { PlayMusic(name); }

	public void PlaySound(string name) { }

	public void PlaySoundOneShot(string name) { PlaySound(name); }
	public void PlaySfx(string name) { PlaySound(name); }

	// A parameter of a music or sound event (e.g. the music's pause or fast-forward layer)
	public void SetParameter(string eventName, string parameterName, float value) { }

	// The tutorial's overlay lowers the music
	public void SetOverlayActive(bool active) { }

	public void SetGroupState(string group, bool muted, float volume)
	{
		// The group name is part of the key, so renaming a group loses its saved setting. Nothing
		// here calls Save, so the values reach disk when PlayerPrefs next saves.
		PlayerPrefs.SetInt("Audio" + group + "Muted", muted ? 1 : 0);
		PlayerPrefs.SetFloat("Audio" + group + "Volume", Mathf.Clamp01(volume));
		// Only Master drives the listener. Muted gives 0, else the clamped volume.
		if (group == MasterGroup) AudioListener.volume = muted ? 0f : Mathf.Clamp01(volume);
	}

	public void SetChannelSettings(string group, bool muted, float volume) { SetGroupState(group, muted, volume); }

	public bool IsGroupMuted(string group) { return PlayerPrefs.GetInt("Audio" + group + "Muted", 0) == 1; }
	public bool IsChannelMuted(string group) { return IsGroupMuted(group); }

	/// <summary>
	/// A group never set plays at full volume.
	/// </summary>
	public float GetGroupVolume(string group) { return PlayerPrefs.GetFloat("Audio" + group + "Volume", 1f); }
	public float GetChannelVolume(string group) { return GetGroupVolume(group); }

	private void Awake()
	{
		// Restores the saved Master state before anything plays.
		AudioListener.volume = IsGroupMuted(MasterGroup) ? 0f : GetGroupVolume(MasterGroup);
	}
}
