/*
 * The picture shown on challenge cards for one challenge action.
 */
using System;
using UnityEngine;

[Serializable]
public class ChallengeToSprite
{
    public ChallengeAction Action;
    public Sprite Sprite;
}
