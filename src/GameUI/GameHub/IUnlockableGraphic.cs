/*
 * Contract for a hub graphic whose unlocked state can be read and set.
 */
namespace GameUI.GameHub
{
    public interface IUnlockableGraphic
    {
        bool IsUnlocked { get; set;}
    }
}
