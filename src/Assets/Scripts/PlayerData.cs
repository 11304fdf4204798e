/*
 * Holds what LevelManager serializes under "save": an Opened route value, a one-time
 * congratulations flag and per-level completion by list position. It also defines the
 * inspector-edited Level entries and DeepClone, which copies an object through a binary round
 * trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public int Opened;

    public bool Congratulated;

    public List<bool> CompletedLevels = new List<bool>();
}

[Serializable]
public class Level
{
    public string Name;
    public bool Completed;
    public bool Tutorial;
    public int SceneID;
}

namespace System
{
    public static class ObjectExtensions
    {
        public static T DeepClone<T>(this T a)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                // Every object reachable from a must be marked [Serializable], or BinaryFormatter
                // throws here.
                formatter.Serialize(stream, a);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
