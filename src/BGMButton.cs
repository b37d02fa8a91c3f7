/*
 * Toggle button tied to the saved "BGMSound" option, loaded at startup.
 */
using UnityEngine;

public class BGMButton : ToggleButton {
	#region runtime

	void Start () {
		optionName = "BGMSound";
		LoadSetting();
	}

	#endregion // runtime
}
