/// <summary>
/// Scene type deriving from HeaderFooterScene that adds nothing of its own.
/// </summary>
public class DefaultAudioGroupSetting : HeaderFooterScene
{
}
