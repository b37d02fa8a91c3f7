using UnityEngine;

/// <summary>
/// Counts the player's axes from the user's life and life_update_at: one more every life_cooltime
/// seconds while there are fewer than MAX. Each second the display set by SetCallback gets the time
/// to the next axe (m:ss), or the count when full, and the count.
/// </summary>
public class AxeTimer : MonoBehaviour
{
	public const int MAX = 5;

	static AxeTimer mInst = null;
	static System.Action<string, int> mCallback = null;
	static int mCount;
	static float mRemain;

	float mSecond;

	public static int Count
	{
		get { return mCount; }
	}

	public static void Init()
	{
		if (mInst == null)
		{
			GameObject obj = new GameObject("[AxeTimer]");
			mInst = obj.AddComponent<AxeTimer>();
			DontDestroyOnLoad(obj);
		}

		InfoUser user = AppGameData.mInfoUser;
		int cool = AppGameData.mConfig.life_cooltime;
		mCount = user.life;
		mRemain = cool;
		if (mCount < MAX && cool > 0)
		{
			// Axes earned while away, e.g. 250 s at 100 s each gives two, and the next in 50 s.
			int elapsed = Mathf.Max(0, AppGameData.TIMESTAMP - user.life_update_at);
			mCount = Mathf.Min(MAX, mCount + elapsed / cool);
			mRemain = cool - elapsed % cool;
		}

		mInst.mSecond = 0;
		mInst.enabled = true;
		Notify();
	}

	public static void SetCallback(System.Action<string, int> _callback)
	{
		mCallback = _callback;
		Notify();
	}

	public static void Stop()
	{
		if (mInst != null)
			mInst.enabled = false;
	}

	static void Notify()
	{
		if (mCallback == null)
			return;

		if (mCount >= MAX)
		{
			mCallback(mCount.ToString(), mCount);
		}
		else
		{
			int sec = (int)System.Math.Ceiling(mRemain);
			mCallback(string.Format("{0}:{1:00}", sec / 60, sec % 60), mCount);
		}
	}

	void Update()
	{
		if (mCount < MAX)
		{
			mRemain -= Time.deltaTime;
			if (mRemain <= 0)
			{
				mCount++;
				mRemain += AppGameData.mConfig.life_cooltime;
			}
		}

		mSecond += Time.deltaTime;
		if (mSecond >= 1f)
		{
			mSecond -= 1f;
			Notify();
		}
	}
}
