/*
 * Shows a bot being rebuilt at the bound BotSpawnPoint while its respawn runs. Each Spawn...Bots
 * method and the RefreshColors override first tear down the previous bot. Then, if the spawn point
 * passes that method's state check, they spawn a locomotion model into botContainer and a weapon
 * model under one of its transforms, give both one skin material, and collect their mesh
 * controllers. The state update methods use isRespawning to find start and end edges: at the start
 * they rebuild the bot, show the container and play a start sound; while active they feed progress
 * to the animator; at the end they write a fixed animator value, remove the bot and hide the
 * container. Update pushes botPrintProgress into the collected controllers only while isRespawning
 * is set.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

[SelectionBase]
public class RespawnPreview : EntityColorViewer
{
	[SerializeField]
	private Animator respawnAnim;

	[SerializeField]
	private Transform botContainer;

	[SerializeField]
	private float botPrintProgress;

	[SerializeField]
	private IAudioSourceController sfxController;

	/// <summary>
	/// The player1 paths are used when the spawn point is owned by the local player and the player2
	/// paths otherwise, for both start and end sounds.
	/// </summary>
	[SfxPath]
	[SerializeField]
	private string player1RespawnStartSFXPath;

	[SerializeField]
	[SfxPath]
	private string player2RespawnStartSFXPath;

	[SfxPath]
	[SerializeField]
	private string player1RespawnEndSFXPath;

	[SfxPath]
	[SerializeField]
	private string player2RespawnEndSFXPath;

	/// <summary>
	/// Null whenever no bot is shown, which DestroyBot relies on to skip despawning.
	/// </summary>
	private CharacterAnimationDriver botModel;

	/// <summary>
	/// Weapon model spawned as a child of one of botModel's transforms and despawned together with
	/// it.
	/// </summary>
	private WeaponFeedback botHead;

	/// <summary>
	/// True from the first state update that finds the spawn point active until the first one that
	/// finds it inactive, so the bot is rebuilt and the start sound plays once per respawn rather
	/// than on every call.
	/// </summary>
	private bool isRespawning;

	/// <summary>
	/// Rebuilds only while IsInSpawnRange holds. It uses the visible model for the team and a
	/// respawn material, casts shadows from both parts, and parents the weapon to the model's
	/// weapon tip.
	/// </summary>
	public override void SpawnPrimaryBots()
	{
		// The old bot is despawned and the list cleared first, so repeated calls never stack bots
		// and Update never writes to controllers of a despawned model.
		DestroyBot();
		meshRndsControllers.Clear();
		// The bound entity must be a BotSpawnPoint; any other entity makes the as cast give null
		// and the next call throw.
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsInSpawnRange())
		{
			BotModel model = BotModelManager.Instance.FindVisibleModel(spawnPoint.GetSpawnTeam());
			Material material = SkinCustomizer.GetInstance().CreateRespawnMaterial(spawnPoint.GetPlayerIndex(), spawnPoint.GetSkinIndex(), spawnPoint.GetSpawnTeam(), spawnPoint.GetProfile());
			GameObject original = SharedConfigManager.GetInstance().GetGameConfigAlt().GetLocomotionPrefab(model.LocomotionModel);
			// The model takes botContainer's pose and becomes its child, so showing or hiding the
			// container shows or hides the bot.
			GameObject parent = FeatureGate.GetInstance().Spawn(original, botContainer.position, botContainer.rotation, botContainer, false, FeatureGate.SpawnMode.Default);
			botModel = parent.GetComponent<CharacterAnimationDriver>();
			botModel.ConfigureModel(model.LocomotionSpeedScale, material, ShadowCastingMode.On, true);
			meshRndsControllers.Add(botModel.MeshController);
			// The weapon is spawned after the model is configured because its position, rotation
			// and parent all come from the model's transforms.
			GameObject original2 = SharedConfigManager.GetInstance().GetGameConfigAlt().GetWeaponPrefab(model.WeaponModel);
			GameObject gameObject = FeatureGate.GetInstance().Spawn(original2, botModel.GetWeaponMount().position, botModel.GetWeaponMount().rotation, botModel.GetWeaponTip(), true, FeatureGate.SpawnMode.Default);
			botHead = gameObject.GetComponent<WeaponFeedback>();
			botHead.ConfigureModel(model.WeaponSpeedScale, material, ShadowCastingMode.On, false);
			meshRndsControllers.Add(botHead.MeshController);
		}
		// Runs whether or not a bot was spawned, so the base colour refresh follows every rebuild
		// attempt.
		base.RefreshColors();
	}

	/// <summary>
	/// Same build as SpawnPrimaryBots, but gated on IsSpawnWindowOpen, with the model found by
	/// kind, the alternate material, shadows off, and the weapon at the pivot position with the
	/// anchor rotation.
	/// </summary>
	public override void SpawnAlternateBots()
	{
		DestroyBot();
		meshRndsControllers.Clear();
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsSpawnWindowOpen())
		{
			BotModel model = BotModelManager.GetInstance().FindModelByKind(spawnPoint.GetSpawnTeam());
			Material material = SkinCustomizer.Instance.CreateAltMaterial(spawnPoint.GetPlayerIndex(), spawnPoint.GetSkinIndex(), spawnPoint.SpawnTeam, spawnPoint.GetProfile());
			GameObject original = SharedConfigManager.GetSingleton().GameConfig.GetLocomotionPrefab(model.LocomotionModel);
			GameObject parent = FeatureGate.GetInstance().Spawn(original, botContainer.position, botContainer.rotation, botContainer, true, FeatureGate.SpawnMode.Default);
			botModel = parent.GetComponent<CharacterAnimationDriver>();
			botModel.ConfigureModel(model.LocomotionSpeedScale, material, ShadowCastingMode.Off, false);
			meshRndsControllers.Add(botModel.MeshController);
			GameObject original2 = SharedConfigManager.Instance.GetGameConfigAlt().GetWeaponPrefab(model.WeaponModel);
			GameObject gameObject = FeatureGate.GetInstance().Spawn(original2, botModel.GetWeaponPivot().position, botModel.GetWeaponAnchor().rotation, botModel.GetWeaponTip(), false, FeatureGate.SpawnMode.Default);
			botHead = gameObject.GetComponent<WeaponFeedback>();
			botHead.ConfigureModel(model.WeaponSpeedScale, material, ShadowCastingMode.Off, false);
			meshRndsControllers.Add(botHead.MeshController);
		}
		base.RefreshColors();
	}

	private void SetFormatProgress(float progress)
	{
		respawnAnim.SetFloat("PlaybackTime", progress);
	}

	/// <summary>
	/// Gated on IsInProgress. Every active call feeds GetProgress to PlaybackTime.
	/// </summary>
	public override void UpdateVisibilityA()
	{
		base.LayoutTagsFinal();
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsInProgress())
		{
			if (!isRespawning)
			{
				// This dispatches to the override below, which despawns and respawns the bot
				// before the container is made visible.
				RefreshColors();
				botContainer.gameObject.SetActive(value: true);
				isRespawning = true;
				// Called after the flag is set, so it plays only on the start edge;
				// PlayRespawnStartSfx itself stays silent during replays.
				PlayRespawnStartSfx();
			}
			SetMatchProgress(spawnPoint.GetProgress());
		}
		else if (isRespawning)
		{
			// On the end edge the animator value is written before the bot is removed; each state
			// update writes its own fixed value here.
			SetFormatProgress(245f);
			DestroyBot();
			botContainer.gameObject.SetActive(value: false);
			isRespawning = false;
		}
	}

	private void SetMatchProgress(float progress)
	{
		respawnAnim.SetFloat("PlaybackTime", progress);
	}

	/// <summary>
	/// Same edge logic as UpdateVisibilityA, but gated on IsInSpawnRange and preceded by
	/// base.LayoutTagsQuaternary.
	/// </summary>
	public override void UpdateFromStateOne()
	{
		base.LayoutTagsQuaternary();
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsInSpawnRange())
		{
			if (!isRespawning)
			{
				RefreshColors();
				botContainer.gameObject.SetActive(value: true);
				isRespawning = true;
				PlayRespawnStartSfx();
			}
			SetPlaybackTime(spawnPoint.GetProgress());
		}
		else if (isRespawning)
		{
			SetFormatProgress(708f);
			DestroyBot();
			botContainer.gameObject.SetActive(value: false);
			isRespawning = false;
		}
	}

	/// <summary>
	/// Chooses the end sound by ownership. No replay check happens here, unlike the start sound.
	/// PlayEndSfxOnReady, PlayEndSfxThird and PlayRespawnSfxLate do the same.
	/// </summary>
	public void PlayRespawnEndSfx()
	{
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		sfxController.PlaySfx(spawnPoint.IsOwnedByLocalPlayer() ? player1RespawnEndSFXPath : player2RespawnEndSFXPath);
	}

	/// <summary>
	/// Each part is despawned only if present and then nulled, so a call with nothing spawned, or a
	/// second call, does nothing.
	/// </summary>
	private void DestroyBot()
	{
		if (botModel != null)
		{
			botModel.Despawn();
			botModel = null;
		}
		if (botHead != null)
		{
			// The weapon's colour images leave the inherited colorUIImages list before it is
			// despawned, so that list keeps no images of a removed weapon.
			CollectionUtil.RemoveAll<Image>(colorUIImages, botHead.ColorImages);
			botHead.Despawn();
			botHead = null;
		}
	}

	/// <summary>
	/// Gated on IsSpawnWindowOpen. Uses FindModel, the respawn material and no shadows. The weapon
	/// takes the anchor position and WeaponSlot's rotation and is parented to the pivot.
	/// </summary>
	public override void SpawnTertiaryBots()
	{
		DestroyBot();
		meshRndsControllers.Clear();
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsSpawnWindowOpen())
		{
			BotModel model = BotModelManager.GetInstance().FindModel(spawnPoint.SpawnTeam);
			Material material = SkinCustomizer.GetSharedInstance().CreateRespawnMaterial(spawnPoint.GetPlayerIndex(), spawnPoint.GetSkinIndex(), spawnPoint.GetSpawnTeam(), spawnPoint.Profile);
			GameObject original = SharedConfigManager.GetInstance().GameConfig.GetLocomotionPrefab(model.LocomotionModel);
			GameObject parent = FeatureGate.GetInstance().Spawn(original, botContainer.position, botContainer.rotation, botContainer, true, FeatureGate.SpawnMode.Default);
			botModel = parent.GetComponent<CharacterAnimationDriver>();
			botModel.ConfigureModel(model.LocomotionSpeedScale, material, ShadowCastingMode.Off, false);
			meshRndsControllers.Add(botModel.MeshController);
			GameObject original2 = SharedConfigManager.GetInstance().GetGameConfig().FindWeaponPrefab(model.WeaponModel);
			GameObject gameObject = FeatureGate.GetInstance().Spawn(original2, botModel.GetWeaponAnchor().position, botModel.WeaponSlot.rotation, botModel.GetWeaponPivot(), true, FeatureGate.SpawnMode.Default);
			botHead = gameObject.GetComponent<WeaponFeedback>();
			botHead.ConfigureModel(model.WeaponSpeedScale, material, ShadowCastingMode.Off, true);
			meshRndsControllers.Add(botHead.MeshController);
		}
		base.RefreshColors();
	}

	/// <summary>
	/// After the base binds, clears the bot and resets isRespawning with no sound or animator
	/// write. The next state update then starts a fresh respawn if the new entity has one running.
	/// </summary>
	public override void BindEntityHidden(Entity entity)
	{
		base.BindEntityHidden(entity);
		DestroyBot();
		botContainer.gameObject.SetActive(value: false);
		isRespawning = false;
	}

	/// <summary>
	/// Writes to the animator float named _Color2; only UpdateTertiaryState's end edge calls it.
	/// </summary>
	private void SetColor2Progress(float progress)
	{
		respawnAnim.SetFloat("_Color2", progress);
	}

	/// <summary>
	/// Only variant that spawns both parts with SpawnMode.Pooled. Gated on IsInSpawnRange, it uses
	/// FindAnyModelSkippingFirst and the alternate material. Only the weapon casts shadows, and the
	/// weapon is parented to WeaponSlot.
	/// </summary>
	public override void SpawnQuaternaryBots()
	{
		DestroyBot();
		meshRndsControllers.Clear();
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsInSpawnRange())
		{
			BotModel model = BotModelManager.GetSingleton().FindAnyModelSkippingFirst(spawnPoint.GetSpawnTeam());
			Material material = SkinCustomizer.GetActiveInstance().CreateAltMaterial(spawnPoint.GetPlayerIndex(), spawnPoint.GetSkinIndex(), spawnPoint.GetSpawnTeam(), spawnPoint.Profile);
			GameObject original = SharedConfigManager.GetSingleton().GameConfig.GetLocomotionPrefab(model.LocomotionModel);
			GameObject parent = FeatureGate.GetInstance().Spawn(original, botContainer.position, botContainer.rotation, botContainer, false, FeatureGate.SpawnMode.Pooled);
			botModel = parent.GetComponent<CharacterAnimationDriver>();
			botModel.ConfigureModel(model.LocomotionSpeedScale, material, ShadowCastingMode.Off, false);
			meshRndsControllers.Add(botModel.MeshController);
			GameObject original2 = SharedConfigManager.GetSingleton().GameConfig.FindWeaponPrefab(model.WeaponModel);
			GameObject gameObject = FeatureGate.GetInstance().Spawn(original2, botModel.GetWeaponTip().position, botModel.GetWeaponMount().rotation, botModel.WeaponSlot, true, FeatureGate.SpawnMode.Pooled);
			botHead = gameObject.GetComponent<WeaponFeedback>();
			botHead.ConfigureModel(model.WeaponSpeedScale, material, ShadowCastingMode.On, true);
			meshRndsControllers.Add(botHead.MeshController);
		}
		base.RefreshColors();
	}

	public void PlayEndSfxOnReady()
	{
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		sfxController.PlaySfx(spawnPoint.IsOwnedByLocalPlayer() ? player1RespawnEndSFXPath : player2RespawnEndSFXPath);
	}

	/// <summary>
	/// The rebuild the state updates trigger on their start edge. Gated on IsInProgress, it uses
	/// FindModel, the respawn material and no shadows, and puts the weapon at WeaponSlot's pose as
	/// its child.
	/// </summary>
	public override void RefreshColors()
	{
		DestroyBot();
		meshRndsControllers.Clear();
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsInProgress())
		{
			BotModel model = BotModelManager.Instance.FindModel(spawnPoint.SpawnTeam);
			Material material = SkinCustomizer.Instance.CreateRespawnMaterial(spawnPoint.GetPlayerIndex(), spawnPoint.GetSkinIndex(), spawnPoint.SpawnTeam, spawnPoint.Profile);
			GameObject original = SharedConfigManager.Instance.GameConfig.GetLocomotionPrefab(model.LocomotionModel);
			GameObject parent = FeatureGate.GetInstance().Spawn(original, botContainer.position, botContainer.rotation, botContainer, true, FeatureGate.SpawnMode.Default);
			botModel = parent.GetComponent<CharacterAnimationDriver>();
			botModel.ConfigureModel(model.LocomotionSpeedScale, material, ShadowCastingMode.Off, false);
			meshRndsControllers.Add(botModel.MeshController);
			GameObject original2 = SharedConfigManager.Instance.GameConfig.GetWeaponPrefab(model.WeaponModel);
			GameObject gameObject = FeatureGate.GetInstance().Spawn(original2, botModel.WeaponSlot.position, botModel.WeaponSlot.rotation, botModel.WeaponSlot, true, FeatureGate.SpawnMode.Default);
			botHead = gameObject.GetComponent<WeaponFeedback>();
			botHead.ConfigureModel(model.WeaponSpeedScale, material, ShadowCastingMode.Off, false);
			meshRndsControllers.Add(botHead.MeshController);
		}
		base.RefreshColors();
	}

	/// <summary>
	/// While respawning, the list holds two controllers after a successful rebuild and none when
	/// the rebuild's gate failed.
	/// </summary>
	private void Update()
	{
		if (isRespawning)
		{
			for (int i = 0; i < meshRndsControllers.Count; i++)
			{
				MeshColorController meshController = meshRndsControllers[i];
				meshController.SetFloat("_ConstructProgress", botPrintProgress, true);
			}
		}
	}

	private void SetPlaybackTime(float progress)
	{
		respawnAnim.SetFloat("PlaybackTime", progress);
	}

	public void PlayEndSfxThird()
	{
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		sfxController.PlaySfx(spawnPoint.IsOwnedByLocalPlayer() ? player1RespawnEndSFXPath : player2RespawnEndSFXPath);
	}

	/// <summary>
	/// Writes to the animator float named DuplicateFolderNameInput; UpdateQuaternaryState feeds
	/// progress through it.
	/// </summary>
	private void SetFolderProgress(float progress)
	{
		respawnAnim.SetFloat("DuplicateFolderNameInput", progress);
	}

	/// <summary>
	/// Gated on IsInProgress; the only state update whose end edge returns PlaybackTime to 0.
	/// </summary>
	public override void LayoutTagsFinal()
	{
		base.LayoutTagsFinal();
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsInProgress())
		{
			if (!isRespawning)
			{
				RefreshColors();
				botContainer.gameObject.SetActive(value: true);
				isRespawning = true;
				PlayRespawnStartSfx();
			}
			SetPlaybackTime(spawnPoint.GetProgress());
		}
		else if (isRespawning)
		{
			SetPlaybackTime(0f);
			DestroyBot();
			botContainer.gameObject.SetActive(value: false);
			isRespawning = false;
		}
	}

	/// <summary>
	/// Gated on IsInProgress after base.LayoutTagsTertiary. Progress goes through
	/// SetFormatProgress, and the end edge sets PlaybackTime to 1525.
	/// </summary>
	public override void UpdateSecondaryState()
	{
		base.LayoutTagsTertiary();
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsInProgress())
		{
			if (!isRespawning)
			{
				RefreshColors();
				botContainer.gameObject.SetActive(value: true);
				isRespawning = true;
				PlayRespawnStartSfx();
			}
			SetFormatProgress(spawnPoint.GetProgress());
		}
		else if (isRespawning)
		{
			SetPlaybackTime(1525f);
			DestroyBot();
			botContainer.gameObject.SetActive(value: false);
			isRespawning = false;
		}
	}

	/// <summary>
	/// Gated on IsInSpawnRange; the end edge writes _Color2 instead of PlaybackTime.
	/// </summary>
	public override void UpdateTertiaryState()
	{
		base.LayoutTagsQuaternary();
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsInSpawnRange())
		{
			if (!isRespawning)
			{
				RefreshColors();
				botContainer.gameObject.SetActive(value: true);
				isRespawning = true;
				PlayRespawnStartSfx();
			}
			SetMatchProgress(spawnPoint.GetProgress());
		}
		else if (isRespawning)
		{
			SetColor2Progress(1142f);
			DestroyBot();
			botContainer.gameObject.SetActive(value: false);
			isRespawning = false;
		}
	}

	/// <summary>
	/// Gated on IsSpawnWindowOpen. While active, progress goes to DuplicateFolderNameInput, and the
	/// end edge writes PlaybackTime.
	/// </summary>
	public override void UpdateQuaternaryState()
	{
		base.LayoutTagsQuaternary();
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		if (spawnPoint.IsSpawnWindowOpen())
		{
			if (!isRespawning)
			{
				RefreshColors();
				botContainer.gameObject.SetActive(value: true);
				isRespawning = true;
				PlayRespawnStartSfx();
			}
			SetFolderProgress(spawnPoint.GetProgress());
		}
		else if (isRespawning)
		{
			SetPlaybackTime(1432f);
			DestroyBot();
			botContainer.gameObject.SetActive(value: false);
			isRespawning = false;
		}
	}

	public void PlayRespawnSfxLate()
	{
		BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
		sfxController.PlaySfx(spawnPoint.IsOwnedByLocalPlayer() ? player1RespawnEndSFXPath : player2RespawnEndSFXPath);
	}

	private void PlayRespawnStartSfx()
	{
		// During a replay no start sound plays, so re-running a respawn stays silent.
		if (!MatchController2.Instance.IsReplaying())
		{
			BotSpawnPoint spawnPoint = GetEntity() as BotSpawnPoint;
			sfxController.PlaySfx(spawnPoint.IsOwnedByLocalPlayer() ? player1RespawnStartSFXPath : player2RespawnStartSFXPath);
		}
	}
}
