/*
 * One line of the credits: a job and who did it, an optional bot picture, or a title line.
 */
using System;
using UnityEngine;

[Serializable]
public class CreditEntry
{
    public string Job;
    public string Identity;
    public Sprite BotVisual;
    public bool IsTitle;
}
