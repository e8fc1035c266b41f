/*
 * Empty component used as the type of the level list's room item prefab.
 */
using UnityEngine;

namespace GameUI.LevelListPopup
{
    public class RoomItemUI : MonoBehaviour
    {
    }
}
