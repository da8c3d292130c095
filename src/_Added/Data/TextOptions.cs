// Options passed with a text to TextLabel.SetKey (callers pass the default).
public struct TextOptions
{
}
