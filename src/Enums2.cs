using System;
using UnityEngine;
using UnityEngine.UI;

public enum CardClickType
{ 
    INDEX,
    INFO,
}

public enum EleCardPos
{
    NOSHOW_0,
    NOSHOW_1,
    NOSHOW_2,
    SHOW_SHOW,
    SHOW_0,
    SHOW_1
}

public enum GAMESTATE
{
    Prepare,
    Action,
    GameOver,
    Ready,
    Pause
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
    New
}

public enum SPECIALSTEP
{
    Fly,
    Flash,
    FlyIce,
    /// <summary>
    /// NULL has value 3, so a default or zeroed SPECIALSTEP is Fly, not NULL.
    /// </summary>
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
    /// <summary>
    /// Unity stores enum fields as integers, so reordering entries changes saved tile kinds.
    /// </summary>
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
