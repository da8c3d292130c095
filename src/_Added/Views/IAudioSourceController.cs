using UnityEngine;

// Plays sound effects of an object through the AudioManager: its own one (Play) or any by path
public class IAudioSourceController : MonoBehaviour
{
	[SerializeField]
	private string sfxPath;

	public void Play()
	{
		PlaySfx(sfxPath);
	}

	public void PlaySfx(string path)
	{
		AudioManager audio = AudioManager.GetInstance();
		if (!string.IsNullOrEmpty(path) && audio != null)
		{
			audio.PlaySfx(path);
		}
	}
}
