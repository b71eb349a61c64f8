/*
 * Plain enums naming game and progress states, card click kinds, alignments, special moves and
 * tile kinds, with no logic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public enum CardClickType
{ 
    INDEX,
    INFO,
}

public enum GAMESTATE
{
    Prepare,
    Action,
    GameOver,
    Ready,
    Pause,
    /// <summary>
    /// Shares value 0 with Prepare, so WAIT and Prepare compare equal.
    /// </summary>
    WAIT = Prepare
}

public enum Horizontal
{
    LEFT,
    CENTER,
    RIGHT
}




public enum PROGRESSSTATE
{
    Map,
    Playing,
    GameOver,
    New,
    /// <summary>
    /// Alias of GameOver, both equal 2.
    /// </summary>
    Lose = GameOver
}

public enum SPECIALSTEP
{
    Fly,
    Flash,
    FlyIce,
    NULL,
    Charge,
}

public enum TileShadow
{
    LEFT,
    RIGHT,
}

public enum Vertical
{
    TOP,
    CENTER,
    BOTTOM
}

public enum iTILETYPE
{
    startpoint,
    endpoint,
    normal,
    monster,
    notile,
    boss,
    npc,
    sentry,
    trap 
}
