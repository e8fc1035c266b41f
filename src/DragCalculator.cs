/*
 * Reports drag positions in world space for a tk2d touch item. StartDrag subscribes to the tk2d
 * input update and stores the offset between the object and the touch. Each update then raises
 * OnDrag with the touch point, converted to world space at the object's depth, plus that offset.
 * This continues until EndDrag or disabling unsubscribes.
 */
using System;
using UnityEngine;

public class DragCalculator : MonoBehaviour
{
	[SerializeField]
	tk2dUIItem m_uiItem;

	public event Action<Vector2> OnDrag;
	
	Vector3 m_offset = Vector3.zero;


	int m_slowInputCounter = 0;
	int m_slowInputSimulator = 1;

	public void StartDrag(tk2dUIItem item)
	{
		m_uiItem = item;

		tk2dUIManager.Instance.OnInputUpdate += UpdatePosition;
		m_offset = Vector3.zero;
		Vector3 curPos = CalculateNewPos();
		// The offset makes the first reported position equal the object's current position, so the
		// object does not jump to the finger.
		m_offset = transform.position - curPos;
	}

	public void StartDrag()
	{
		tk2dUIManager.Instance.OnInputUpdate += UpdatePosition;
		m_offset = Vector3.zero;
		Vector3 curPos = CalculateNewPos();
		m_offset = transform.position - curPos;
	}
	
	public void EndDrag()
	{
		if (tk2dUIManager.Instance__NoCreate != null)
		{
			tk2dUIManager.Instance.OnInputUpdate -= UpdatePosition;
		}
	}
	
	void OnDisable()
	{
		EndDrag();
	}
	
	void UpdatePosition()
	{
		m_slowInputCounter++;

		// Raises OnDrag only on every m_slowInputSimulator-th update: at 1 on every update, at 3
		// on every third.
		if (m_slowInputCounter % m_slowInputSimulator == 0) {
						if (OnDrag != null) {
								OnDrag (CalculateNewPos ());
						}
				}
	}
	
	Vector3 CalculateNewPos()
	{
		Vector2 recent = m_uiItem.Touch.position;
		Camera cam = tk2dUIManager.Instance.GetUICameraForControl (gameObject);
		if (cam == null)
		{
			// Without a UI camera the drag ends and zero is returned.
			EndDrag();
			return Vector3.zero;
		}
		// The z passed is the object's depth from the camera, so the point lands in the object's
		// plane.
		Vector3 newPos = cam.ScreenToWorldPoint(new Vector3(recent.x, recent.y, transform.position.z - cam.transform.position.z));
		newPos.z = transform.position.z;
		
		newPos += m_offset;
		
		return newPos;
	}
}
