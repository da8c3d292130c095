using UnityEngine;
using UnityEngine.SceneManagement;
using GARVINOR;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Newtonsoft.Json;

public abstract partial class ModeObjectsBase<T> : SequencedObjectsBase<T> where T : ModeSelectedObject, new()
{
    protected ModeObjectsBase()
    {
    }
}
