/*
 * Serializable per-character data: scene objects, unlock state and token cost, idle animation
 * timing, and rotations used in normal, title and settings views.
 */
using System;
using UnityEngine;


[Serializable]
public struct CharacterSettings
{
  public int ArrayIndex;
  public GameObject MainGo;
  public string TextId;
  public bool IsUnlocked;
  public int TokenCostToUnlock;
  public Animator Anim;
  public Transform T;
  public float IdleMinSecs;
  public float IdleMaxSecs;
  public float IdleTwoDuration;
  public Vector3 RotationEulerNormal;
  public Vector3 RotationEulerTitle;
  public Vector3 RotationEulerSettings;
}
