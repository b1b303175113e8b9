/*
 * Slides the object upward from its starting position toward an open height and back, at a fixed
 * rate, following a requested open or closed state.
 */
using UnityEngine;

public class WarehouseDoorHandler : MonoBehaviour
{
	public float OpenSpeed = 0.2f;
	public float OpenYValue = 10.0f;

	public bool DoorWantOpen { get; set; }
	public float OpenPercent { get; set; }
	public bool HasInitialPositionSet { get; set; }
	public Vector3 InitialPosition { get; set; }

	void Awake()
	{
		// Calls that arrive before this flag is set are ignored, since there is no position to
		// return to yet.
		HasInitialPositionSet = true;
		InitialPosition = this.transform.position;
	}

	public void SetDoorWantedOpen(bool WantOpen)
	{
		if (!HasInitialPositionSet) return;
		DoorWantOpen = WantOpen;
	}

	public void ResetState()
	{
		if (!HasInitialPositionSet) return;
		DoorWantOpen = false;
		OpenPercent = 0.0f;
		this.transform.position = InitialPosition;
	}

	void Update()
	{
		if (!HasInitialPositionSet) return;

		if (DoorWantOpen && OpenPercent < 1.0f)
		{
			// Clamped to 1; with OpenSpeed 0.2 a full opening takes 5 seconds.
			OpenPercent = ((OpenPercent + Time.deltaTime * OpenSpeed) >= 1.0f ? 1.0f : OpenPercent + Time.deltaTime * OpenSpeed);
		}
		else if (!DoorWantOpen && OpenPercent > 0.0f)
		{
			OpenPercent = ((OpenPercent - Time.deltaTime * OpenSpeed) <= 0.0f ? 0.0f : OpenPercent - Time.deltaTime * OpenSpeed);
		}

		// At OpenPercent 0.5 and OpenYValue 10 the door sits 5 units above its start.
		this.transform.position = new Vector3(InitialPosition.x, InitialPosition.y + OpenYValue * OpenPercent, InitialPosition.z);
	}
}
