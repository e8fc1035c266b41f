/// <summary>
/// Screen placement enums: separate landscape and portrait sets, plus CharacterPositions, which
/// lists all four.
/// </summary>
public enum CharacterLandscapePositions
{
    LandscapeLeft,
    LandscapeRight
};

public enum CharacterPortraitPositions
{
    PortraitBottom,
    PortraitTop
};

public enum CharacterPositions
{
    LandscapeLeft,
    LandscapeRight,
    PortraitBottom,
    PortraitTop
};
