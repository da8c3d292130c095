namespace GARVINOR
{
	// ColorPalette.StorableObjectsContainer<T> as named by the files that use GARVINOR.
	public class StorableObjectsContainer<T> : ColorPalette.StorableObjectsContainer<T> where T : StorableObject
	{
	}
}
