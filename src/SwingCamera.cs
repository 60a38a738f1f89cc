/*
 * Two enums: how a charge runs (once, clamp, loop, ping-pong) and which value it targets.
 */
using UnityEngine;

public enum _ChargeMode
{
    Once = 0,
    Clamp,
    Loop,
    PingPong,
}

public enum TargetEnum
{
    Height = 0,
    Distance,
    PanX,
    PanY,
    Pivot
}
