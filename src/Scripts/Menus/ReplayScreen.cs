/*
 * A panel that fires the "Replay" animator trigger when a replay starts and runs a one-shot
 * completion callback when InvokeAndClearCallback closes it.
 */
using UnityEngine;

public class ReplayScreen : PanelBase
{
	public delegate void ReplayCompleteHandler();

	[SerializeField]
	private Animator animator;

	private ReplayCompleteHandler onComplete;

	public static ReplayScreen Instance
	{
		get;
		private set;
	}

	protected override void OnReplayStarted()
	{
		base.OnReplayStarted();
		animator.SetTrigger("Replay");
	}

	public void Show(ReplayCompleteHandler onComplete = null)
	{
		this.onComplete = onComplete;
		Open();
	}

	public ReplayScreen()
	{
		Instance = this;
	}

	public override void OnAwake()
	{
		base.OnAwake();
		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}
	}

	/// <summary>
	/// Closes the panel first, then clears the callback after invoking it, so a repeated call does
	/// not run it twice.
	/// </summary>
	public void InvokeAndClearCallback()
	{
		base.Close();
		if (onComplete != null)
		{
			onComplete();
			onComplete = null;
		}
	}
}
