/*
 * Enumerates the UI canvases, from menus and prompts to overlays shown alongside gameplay.
 */
using UnityEngine;


public enum CanvasTypes
{
  MAIN_MENU,
  SETTINGS,
  PAUSE,
  GAME_OVER,
  GAME,
  SCORE_ACTIVE_WITH_GAME,
  MISSIONS_GAME,
  POWERUP,
  MISSIONS_LIST,
  KEEP_GOING,
  INFO,
  LEADERBOARD,
  SHOP,
  EXIT_APPLICATION_PROMPT,
  TOKEN_DISPLAY,
  CHEATS,
  PREFS_ERROR,
  USER_MESSAGE,
  TUTORIAL
}
