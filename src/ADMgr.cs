/// <summary>
/// The ad manager the loading screens wait on. The code names no ad network, so Init sets none up
/// and calls back at once.
/// </summary>
public class ADMgr
{
	static ADMgr mInst = null;

	public static ADMgr Instance
	{
		get
		{
			if (mInst == null)
				mInst = new ADMgr();
			return mInst;
		}
	}

	public void Init(System.Action _onReady)
	{
		if (_onReady != null)
			_onReady();
	}
}
