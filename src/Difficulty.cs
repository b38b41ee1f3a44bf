/*
 * Four difficulty levels, declared in increasing order from LOW to VERY_HIGH.
 */
using UnityEngine;


public enum Difficulty
{
  LOW,
  MEDIUM,
  HIGH,
  VERY_HIGH
}
