// Stand-in for Unity's TextMeshPro package: only its namespace, which one script names in a `using` without using any of its types.
namespace TMPro
{
	static class TextMeshPro { }
}
