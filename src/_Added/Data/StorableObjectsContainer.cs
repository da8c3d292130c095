using System.Collections.Generic;
using UnityEngine;

namespace ColorPalette
{
	// Config asset holding the objects a ConfigLoaderBase repository loads.
	public class StorableObjectsContainer<T> : ScriptableObject where T : StorableObject
	{
		public List<T> Objects = new List<T>();
	}
}
