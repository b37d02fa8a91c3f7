/*
 * Holds a cell coordinate on a 7 by 7 board and derives neighbouring cells as new instances,
 * leaving bounds checks to OutOfRange.
 */
using UnityEngine;

public class Position
{
	private int x;

	private int y;

	private bool isInitialized;

	public int X
	{
		get
		{
			return this.x;
		}
		set
		{
			this.x = value;
		}
	}

	public int Y
	{
		get
		{
			return this.y;
		}
		set
		{
			this.y = value;
		}
	}

	public Position(int x, int y)
	{
		this.X = x;
		this.Y = y;
		this.isInitialized = true;
	}

	public bool IsInitialized()
	{
		return this.isInitialized;
	}

	public bool OutOfRange()
	{
		// Valid indices are 0 through 6 on both axes.
		return this.x < 0 || this.x >= 7 || this.y < 0 || this.y >= 7;
	}

	public Position Clone()
	{
		return new Position(this.X, this.Y);
	}

	public bool Equals(Position p)
	{
		return this.X == p.X && this.Y == p.Y;
	}

	public Position GetAdjoinPosition(STONE_DIR dir)
	{
		// Works on a clone so this instance is unchanged; the result may lie off the board, e.g.
		// (3,6) with UP gives (3,7), which OutOfRange reports.
		Position position = this.Clone();
		switch (dir)
		{
		case STONE_DIR.UP:
			position.y++;
			break;
		case STONE_DIR.DOWN:
			position.y--;
			break;
		case STONE_DIR.LEFT:
			position.x--;
			break;
		case STONE_DIR.RIGHT:
			position.x++;
			break;
		}
		return position;
	}

	public override string ToString()
	{
		return string.Format("Position({0},{1})", this.X, this.Y);
	}
}
