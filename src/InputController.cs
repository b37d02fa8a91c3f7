/*
 * Turns mouse presses into stone swap requests that StoneManager drains through GetSwapList. A
 * press records the start point and the stone under the cursor; a release turns the drag into a
 * direction, finds the neighbouring stone and queues the pair when the two touch. Special stones
 * are queued alone with a null partner as soon as they are pressed. The component starts disabled,
 * so nothing is read until SetEnabled(true), and even then only while the manager waits for input,
 * time remains and the tutorial allows it.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputController : MonoBehaviour
{
	public enum DRAG_DIR
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
		IGNORE
	}

	/// <summary>
	/// Keyed by finger id; only id 0 is used, standing for the mouse.
	/// </summary>
	private Dictionary<int, Stone> selectStone;

	private Dictionary<int, Vector2> dragStartList;

	public StoneManager stoneManager;

	/// <summary>
	/// First-in first-out queue of pairs; the second slot is null for a lone special stone.
	/// </summary>
	private List<Stone[]> swapStoneList;

	private void Start()
	{
		this.swapStoneList = new List<Stone[]>();
		this.selectStone = new Dictionary<int, Stone>();
		this.dragStartList = new Dictionary<int, Vector2>();
		base.enabled = false;
	}

	/// <summary>
	/// Going to the background pauses the game and stops input; resuming does not re-enable the
	/// component here.
	/// </summary>
	private void OnApplicationPause(bool _pauseStatus)
	{
		if (_pauseStatus)
		{
			this.stoneManager.Pause(true);
			base.enabled = false;
		}
	}

	private void Update()
	{
		if (this.stoneManager.State != GAME_STATE.WAIT_INPUT || this.stoneManager.IsTimeOver)
		{
			return;
		}
		// Tutorial states past WAIT_FOR_DRAG block input and drop any pending swaps; START and
		// WAIT_FOR_DRAG allow swipes but not the Escape pause.
		if (this.stoneManager.mTutoState > StoneManager.eTUTORIAL_STATE.WAIT_FOR_DRAG)
		{
			if (this.swapStoneList.Count > 0)
			{
				this.swapStoneList.Clear();
			}
			return;
		}
		this.MobileControl();
		if (this.stoneManager.mTutoState > StoneManager.eTUTORIAL_STATE.NONE)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.stoneManager.Pause(true);
		}
	}

	private void MobileControl()
	{
		Vector3 mousePosition = Input.mousePosition;
		Vector2 glPosition = new Vector2(mousePosition.x, mousePosition.y);
		Stone stone = this.PhysicsCheck(glPosition);
		// Both slot-0 entries are cleared first so the Add calls below cannot hit a duplicate key.
		if (Input.GetMouseButtonDown(0))
		{
			this.dragStartList.Remove(0);
			this.selectStone.Remove(0);
			this.SelectStone(stone, 0);
			this.dragStartList.Add(0, glPosition);
			return;
		}
		if (Input.GetMouseButtonUp(0) && this.selectStone.ContainsKey(0))
		{
			Vector2 start = this.dragStartList[0];
			Vector2 end = glPosition;
			// Example: a press at (100,100) released at (130,110) gives RIGHT, so the stone right
			// of the pressed one goes to SelectStone, which queues the swap when the two are
			// adjacent.
			InputController.DRAG_DIR dragDir = this.GetDragDir(start, end);
			if (dragDir == InputController.DRAG_DIR.IGNORE)
			{
				this.selectStone[0].Deselect();
				this.selectStone.Remove(0);
				return;
			}
			Stone selected = this.selectStone[0];
			Stone adjoinStone = this.stoneManager.GetAdjoinStone(selected, this.ToStoneDir(dragDir));
			this.SelectStone(adjoinStone, 0);
		}
	}

	private InputController.DRAG_DIR GetDragDir(Vector2 start, Vector2 end)
	{
		Vector2 value = end - start;
		float distance = Vector2.Distance(Vector2.zero, value);
		// Moves of one pixel or less, and exact diagonals below, count as taps rather than swipes.
		if (distance <= 1f)
		{
			return InputController.DRAG_DIR.IGNORE;
		}
		float absX = Mathf.Abs(value.x);
		float absY = Mathf.Abs(value.y);
		if (absX == absY)
		{
			return InputController.DRAG_DIR.IGNORE;
		}
		if (absX > absY)
		{
			if (value.x > 0f)
			{
				return InputController.DRAG_DIR.RIGHT;
			}
			return InputController.DRAG_DIR.LEFT;
		}
		else
		{
			// Input.mousePosition has y growing upward, so positive y maps to UP.
			if (value.y > 0f)
			{
				return InputController.DRAG_DIR.UP;
			}
			return InputController.DRAG_DIR.DOWN;
		}
	}

	private STONE_DIR ToStoneDir(InputController.DRAG_DIR dir)
	{
		switch (dir)
		{
		case InputController.DRAG_DIR.UP:
			return STONE_DIR.UP;
		case InputController.DRAG_DIR.DOWN:
			return STONE_DIR.DOWN;
		case InputController.DRAG_DIR.LEFT:
			return STONE_DIR.LEFT;
		case InputController.DRAG_DIR.RIGHT:
			return STONE_DIR.RIGHT;
		default:
			// Unreachable for inputs filtered by GetDragDir, since IGNORE is handled before
			// conversion.
			return STONE_DIR.DOWN;
		}
	}

	private Stone PhysicsCheck(Vector2 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		// Only hits within 10 units on objects tagged STONE count; anything else yields null.
		if (Physics.Raycast(ray, out hit, 10f) && hit.transform.tag == "STONE")
		{
			return hit.transform.GetComponent<Stone>();
		}
		return null;
	}

	/// <summary>
	/// With a stored selection, an adjacent new stone triggers a swap and leaves the old entry in
	/// place, a null stone deselects and clears it, and any other stone replaces it. With no
	/// selection, a special stone is queued at once instead of being kept.
	/// </summary>
	private void SelectStone(Stone stone, int fingerId = 0)
	{
		if (this.selectStone.ContainsKey(fingerId))
		{
			Stone selected = this.selectStone[fingerId];
			if (selected != null)
			{
				if (stone != null)
				{
					if (stone.IsAdjoin(selected.GetPosition()))
					{
						this.CmdSwap(stone, selected);
						return;
					}
				}
				else
				{
					selected.Deselect();
				}
			}
		}
		else if (stone != null && stone.IsSpecial())
		{
			this.CmdSwap(stone, null);
			this.selectStone.Remove(fingerId);
			return;
		}
		this.selectStone.Remove(fingerId);
		if (stone != null)
		{
			this.selectStone.Add(fingerId, stone);
		}
	}

	public void CmdSwap(Stone a, Stone b)
	{
		Stone[] pair = new Stone[]
		{
			a,
			b
		};
		int count = 0;
		foreach (Stone stone in pair)
		{
			if (stone != null)
			{
				stone.Deselect();
				count++;
			}
		}
		// Pairs are queued only when both stones exist, or when a lone first stone is special.
		if (count >= 2 || (count == 1 && a.IsSpecial()))
		{
			this.swapStoneList.Add(pair);
		}
	}

	/// <summary>
	/// Returns null when time is over, leaving queued pairs in place, or when the queue is empty;
	/// otherwise removes and returns the oldest pair.
	/// </summary>
	public Stone[] GetSwapList()
	{
		if (this.stoneManager.IsTimeOver)
		{
			return null;
		}
		if (this.swapStoneList.Count == 0)
		{
			return null;
		}
		Stone[] result = this.swapStoneList[0];
		this.swapStoneList.RemoveAt(0);
		return result;
	}

	public void SetEnabled(bool _enable)
	{
		base.enabled = _enable;
	}
}
