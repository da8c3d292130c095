// Stand-in for Unity's TextMeshPro package: only its namespace, which one script names in a `using` without
// using any of its types. An assembly holds a namespace only through a type in it, hence the one internal type.
namespace TMPro {
	static class TextMeshPro { }
}
