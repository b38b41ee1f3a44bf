/*
 * Destinations for leaving the game: quitting, or opening Facebook, terms or privacy.
 */
using UnityEngine;


public enum ExitTargets
{
  EXIT_APPLICATION,
  FACEBOOK,
  TERMS,
  PRIVACY
}
