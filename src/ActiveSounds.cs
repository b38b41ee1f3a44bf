/*
 * Serializable pairing of a sound name with its index into a sound array.
 */
using System;
using UnityEngine;


[System.Serializable]
public struct ActiveSounds
{
  public string Name;
  public int SoundArrayIndex;
}
