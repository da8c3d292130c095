using UnityEngine;

// Shows the frame rate, measured over a short interval of real time
public class FpsCounter : ActivatableBehaviour
{
	[SerializeField]
	private TextLabel label;

	[SerializeField]
	private float interval = 0.5f;

	private int frames;
	private float elapsed;

	protected override void OnEnable()
	{
		base.OnEnable();
		frames = 0;
		elapsed = 0f;
	}

	protected override void Update()
	{
		base.Update();
		frames++;
		elapsed += Time.unscaledDeltaTime;
		if (elapsed < interval)
		{
			return;
		}
		if (label != null)
		{
			label.SetText("{0} FPS", Mathf.RoundToInt(frames / elapsed));
		}
		frames = 0;
		elapsed = 0f;
	}
}
