using UnityEngine;

/// <summary>
/// Every state of the game; GameManager holds the current one and UpdateManager ticks by it.
/// </summary>
public enum GameStates
{
    NOT_ACTIVE,
    TITLE_SCREEN,
    STARTING_RUN,
    RUNNING,
    COUNTDOWN,
    KEEP_GOING,
    WATCHING_AD,
    GAME_OVER,
    MISSIONS,
    PAUSED,
    TUTORIAL_STARTING_RUN,
    TUTORIAL,
    SETTINGS_MENU,
    INFO,
    LEADERBOARD,
    SHOP,
    EXIT_APPLICATION,
    PREFS_ERROR,
    USER_MESSAGE
}
