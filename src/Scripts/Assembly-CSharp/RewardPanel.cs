/*
 * Fills every reward label with the same formatted point count and opens the panel after a delay
 * through the shared coroutine runner. The hide, deactivate, reset and scene-unload hooks each run
 * the base scene-unload logic and stop that pending coroutine, so the delayed Show cannot fire
 * after the panel is torn down. The button and animation handlers only hide the panel.
 */
using KKILOGNPGNC.AJIIKPNMBGP;
using UnityEngine;

public class RewardPanel : PanelBase
{
	protected override void OnHide()
	{
		base.OnSceneUnload();
		Coroutine coroutine = this.activeCoroutine;
		if (null != coroutine)
		{
			CoroutineRunner.GetInstance().StopCoroutine(coroutine);
		}
	}

	public void OnCloseClicked()
	{
		base.Hide();
	}

	protected override void OnDeactivate()
	{
		base.OnSceneUnload();
		Coroutine coroutine = this.activeCoroutine;
		if (null != coroutine)
		{
			CoroutineRunner.GetInstance().StopCoroutine(coroutine);
		}
	}

	public void OnBackClicked()
	{
		base.Hide();
	}

	public void OnConfirmClicked()
	{
		base.Hide();
	}

	public void OnAnimEndAnimEvent()
	{
		base.Hide();
	}

	public void OnSkipClicked()
	{
		base.Hide();
	}

	public void OnClaimClicked()
	{
		base.Hide();
	}

	protected override void OnReset()
	{
		base.OnSceneUnload();
		Coroutine coroutine = this.activeCoroutine;
		if (null != coroutine)
		{
			CoroutineRunner.GetInstance().StopCoroutine(coroutine);
		}
	}

	protected override void OnSceneUnload()
	{
		base.OnSceneUnload();
		Coroutine coroutine = this.activeCoroutine;
		if (null != coroutine)
		{
			CoroutineRunner.GetInstance().StopCoroutine(coroutine);
		}
	}

	[SerializeField]
	private TextLabel[] rewardLabels;

	private Coroutine activeCoroutine;

	public void ShowPoints(int points, float delay)
	{
		for (int i = 0; i < rewardLabels.Length; i++)
		{
			rewardLabels[i].SetText(NumberFormatter.Format(points));
		}
		// A new call overwrites the handle, so the hooks stop only the most recent pending Show.
		activeCoroutine = CoroutineRunner.GetInstance().InvokeAfter(Show, delay);
	}
}
