using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Downloads players' pictures into DIR, one file per user id, and puts them on materials and
/// textures. One instance is kept across scenes, like WebManager.
/// </summary>
public class PictureManager : MonoBehaviour
{
	public static string DIR
	{
		get { return Path.Combine(Application.persistentDataPath, "pictures"); }
	}

	static PictureManager mInst = null;

	public static PictureManager GetInstance()
	{
		if (mInst == null)
		{
			GameObject obj = new GameObject("[PictureManager]");
			mInst = obj.AddComponent<PictureManager>();
			DontDestroyOnLoad(obj);
		}
		return mInst;
	}

	static string PathOf(string _userId)
	{
		return Path.Combine(DIR, _userId);
	}

	/// <summary>
	/// The saved picture of a user, or null when none is saved.
	/// </summary>
	static Texture2D LoadSaved(string _userId)
	{
		if (string.IsNullOrEmpty(_userId) || !Util.IsExistFile(PathOf(_userId)))
			return null;

		Texture2D tex = new Texture2D(2, 2);
		tex.name = _userId;
		tex.LoadImage(File.ReadAllBytes(PathOf(_userId)));
		return tex;
	}

	public void Download(string _url, string _userId, System.Action _callback)
	{
		StartCoroutine(DownloadPicture(_url, _userId, _callback));
	}

	IEnumerator DownloadPicture(string _url, string _userId, System.Action _callback)
	{
		WWW www = new WWW(_url);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			Util.MakeDir(DIR);
			File.WriteAllBytes(PathOf(_userId), www.bytes);
		}
		www.Dispose();

		if (_callback != null)
			_callback();
	}

	public IEnumerator LoadPicture(string _userId, Material _mat, System.Action _done)
	{
		Texture2D tex = LoadSaved(_userId);
		if (tex != null)
			_mat.mainTexture = tex;

		if (_done != null)
			_done();
		yield break;
	}

	public IEnumerator LoadTexture2D(string _url, Material _mat, System.Action _done)
	{
		WWW www = new WWW(_url);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
			_mat.mainTexture = www.texture;
		www.Dispose();

		if (_done != null)
			_done();
	}

	/// <summary>
	/// Shows the user's saved picture, first fetching it from _url when it is not saved yet.
	/// </summary>
	public void SetTexture(string _userId, UITexture _texture, string _url)
	{
		Texture2D tex = LoadSaved(_userId);
		if (tex != null)
		{
			_texture.mainTexture = tex;
		}
		else if (!string.IsNullOrEmpty(_url))
		{
			Download(_url, _userId, () => {
				if (_texture != null)
					_texture.mainTexture = LoadSaved(_userId);
			});
		}
	}
}
