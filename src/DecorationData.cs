/*
 * Plain serializable record that ties a decoration sprite to a level by name.
 */
using System;
using UnityEngine;

[Serializable]
public class DecorationData
{
    public string Name;
    public Sprite Sprite;
    public string AssignedToLevel;
    public bool isPremium;
}
