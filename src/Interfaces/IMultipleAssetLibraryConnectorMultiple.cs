/*
 * Abstract partial base for mission sequences whose items are ModeSelectedObject, inheriting every
 * query of SequencedObjectsBase.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GARVINOR;
using Gladiabots.UserInterface;
using Gladiabots.Simulation;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Newtonsoft.Json;
using Gladiabots.Arbitrations;
using Gladiabots.Quests;

public abstract partial class ModeObjectsBase<T> : SequencedObjectsBase<T> where T : ModeSelectedObject, new()
{
    protected ModeObjectsBase()
    {
    }
}
