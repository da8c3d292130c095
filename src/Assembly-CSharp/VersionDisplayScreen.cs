/// <summary>
/// On start, writes the application's version string into the serialized text label.
/// </summary>
public class VersionDisplayScreen : ActivatableBehaviour
{
    [UnityEngine.SerializeField]
    private TextLabel label;

    protected override void Start()
    {
        base.Start();
        label.SetText(UnityEngine.Application.version);
    }
}
