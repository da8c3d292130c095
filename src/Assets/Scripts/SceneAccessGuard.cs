/*
 * Sends play back to the boot scene when a scene starts before GameLoader has finished: every
 * Awake variant calls base.Awake, checks one GameLoader flag, and on false logs an error and loads
 * bootSceneName. Awake and the Bgm, Unlock, Common and CodeCheck variants test IsInitialized; the
 * others test GetMigrationFlag, GetMigrationDone or GetMigrationDone2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneAccessGuard : BotBehaviour
{
    /// <summary>
    /// Serialized, so each scene can name its own boot scene; the name must be in the build
    /// settings for LoadScene to find it.
    /// </summary>
    [SerializeField] string bootSceneName = "Boot";

    #region Awake

    protected override void Awake()
    {
        base.Awake();

        // IsInitialized is static and set by GameLoader.Start just before it loads the game scene,
        // so it is false when a scene is opened without going through boot.
        if (!GameLoader.IsInitialized)
        {
            Debug.LogError("Game should have been initialized by now!");
            // LoadScene takes effect on the next frame rather than stopping this Awake.
            SceneManager.LoadScene(bootSceneName);
        }
    }

    protected override void AwakeRequiresBgm()
    {
        base.Awake();

        if (!GameLoader.IsInitialized)
        {
            Debug.LogError("BGM");
            SceneManager.LoadScene(bootSceneName);
        }
    }

    protected override void AwakeRequiresUnlock()
    {
        base.Awake();

        if (!GameLoader.IsInitialized)
        {
            Debug.LogError("Unlock");
            SceneManager.LoadScene(bootSceneName);
        }
    }

    protected override void AwakeRequiresCommon()
    {
        base.Awake();
        if (!GameLoader.IsInitialized)
        {
            Debug.LogError("Common");
            SceneManager.LoadScene(bootSceneName);
        }
    }

    protected override void AwakeRequiresMultiplayer()
    {
        base.Awake();

        // Multiplayer, Account and CentralMarker check this migration flag instead of
        // IsInitialized.
        if (!GameLoader.GetMigrationFlag())
        {
            Debug.LogError("Multiplayer");
            SceneManager.LoadScene(bootSceneName);
        }
    }

    protected override void AwakeRequiresAccount()
    {
        base.Awake();

        if (!GameLoader.GetMigrationFlag())
        {
            Debug.LogError("Account");
            SceneManager.LoadScene(bootSceneName);
        }
    }

    protected override void AwakeRequiresSession()
    {
        base.Awake();

        if (!GameLoader.GetMigrationDone())
        {
            Debug.LogError(":");
            SceneManager.LoadScene(bootSceneName);
        }
    }

    protected override void AwakeRequiresDemo()
    {
        base.Awake();

        if (!GameLoader.GetMigrationDone2())
        {
            Debug.LogError("DEM");
            SceneManager.LoadScene(bootSceneName);
        }
    }

    protected override void AwakeRequiresCodeCheck()
    {
        base.Awake();
        if (!GameLoader.IsInitialized)
        {
            Debug.LogError("CP_{0}_CC");
            SceneManager.LoadScene(bootSceneName);
        }
    }

    protected override void AwakeRequiresChapter()
    {
        base.Awake();

        if (!GameLoader.GetMigrationDone2())
        {
            Debug.LogError("Chapter/{0}");
            SceneManager.LoadScene(bootSceneName);
        }
    }

    protected override void AwakeRequiresCentralMarker()
    {
        base.Awake();

        if (!GameLoader.GetMigrationFlag())
        {
            Debug.LogError("Skipping {0} marker at {1}: central position");
            SceneManager.LoadScene(bootSceneName);
        }
    }

    #endregion
}
