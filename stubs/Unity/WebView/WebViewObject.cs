// Stand-in for the in-app web view plug-in's WebViewObject: it records what it is told.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public Action<string> callback;
	public string url;
	public int left, top, right, bottom;
	public bool visibility;

	public void Init(Action<string> _callback) { callback = _callback; }
	public void LoadURL(string _url) { url = _url; }
	public void SetVisibility(bool _visibility) { visibility = _visibility; }

	public void SetMargins(int _left, int _top, int _right, int _bottom)
	{
		left = _left;
		top = _top;
		right = _right;
		bottom = _bottom;
	}
}
