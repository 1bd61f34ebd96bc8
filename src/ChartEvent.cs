/*
 * Serializable chart hit: time in seconds, lane and type label.
 */
using System;
using UnityEngine;

[Serializable]
public class ChartEvent
{
    public float hitTime;
    public int lane;
    public string type;
}
