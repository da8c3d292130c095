// Options passed with a text to TextLabel.MAIEGDGEFMK (callers pass the default).
public struct EOAEDBLCBNN
{
}
