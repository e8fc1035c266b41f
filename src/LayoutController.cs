/*
 * Abstract component base; each subclass decides how its child elements get repositioned.
 */
using UnityEngine;

public abstract class LayoutController : MonoBehaviour
{
	public abstract void RepositionChildren();
}
