/*
 * One picture and its description, picked at random by the loading screen.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadingData
{
    public Sprite Illu;
    public string Description;
}
