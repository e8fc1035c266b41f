/*
 * Maps landscape and portrait slot enums onto the shared CharacterPositions values. Any portrait
 * value other than PortraitBottom becomes PortraitTop, and any landscape value other than
 * LandscapeLeft becomes LandscapeRight.
 */
using UnityEngine;

public static class CharacterPositionsExtensions
{
    public static CharacterPositions ToCharacterPositions(this CharacterPortraitPositions value)
    {
        if (value == CharacterPortraitPositions.PortraitBottom)
        {
            return CharacterPositions.PortraitBottom;
        }
        else
        {
            return CharacterPositions.PortraitTop;
        }
    }

    public static CharacterPositions ToCharacterPositions(this CharacterLandscapePositions value)
    {
        if (value == CharacterLandscapePositions.LandscapeLeft)
        {
            return CharacterPositions.LandscapeLeft;
        }
        else
        {
            return CharacterPositions.LandscapeRight;
        }
    }
}
