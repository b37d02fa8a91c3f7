/*
 * Runs two countdowns, a 60-second game timer at index 0 and a 5-second combo timer at index 1,
 * each advancing only while its play flag is set. StartAll and PauseAll switch every flag and the
 * component's enabled state together, and the static Initialized flag turns true once any
 * instance's Start runs.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour
{
	public delegate void TimeEndCallback();

	private const int INDEX_GAME = 0;

	private const int INDEX_COMBO = 1;

	private static bool initialized = false;

	private GameTimer.TimeEndCallback[] callbacks = new GameTimer.TimeEndCallback[2];

	private float[] times = new float[]
	{
		60f,
		5f
	};

	private bool[] isPlay = new bool[2];

	public static bool Initialized
	{
		get
		{
			return GameTimer.initialized;
		}
	}

	private void Start()
	{
		GameTimer.initialized = true;
	}

	private void Start(int index)
	{
		this.isPlay[index] = true;
	}

	private void Pause(int index)
	{
		this.isPlay[index] = false;
	}

	private void StartAll()
	{
		for (int i = 0; i < this.isPlay.Length; i++)
		{
			this.isPlay[i] = true;
		}
		base.enabled = true;
	}

	public void PauseAll()
	{
		base.enabled = false;
		for (int i = 0; i < this.isPlay.Length; i++)
		{
			this.isPlay[i] = false;
		}
	}

	private void Update()
	{
		for (int i = 0; i < this.isPlay.Length; i++)
		{
			if (this.isPlay[i])
			{
				this.times[i] -= Time.deltaTime;
				// Once a countdown reaches zero, its callback, if set, fires again on every later
				// frame while that timer plays, because the time is not reset here.
				if (this.times[i] <= 0.0 && this.callbacks[i] != null)
				{
					this.callbacks[i].Invoke();
				}
			}
		}
	}
}
