/*
 * Shows remaining time as a two-digit label and slider fraction, switching to white outlined text
 * below 33 seconds.
 */
using UnityEngine;

public class TimeLimitEffect : MonoBehaviour
{
	public UILabel label;

	public UISlider slider;

	private float timeMax;

	private float timeLimit;

	public float TimeLimit
	{
		get
		{
			return this.timeLimit;
		}
		set
		{
			this.timeLimit = value;
			this.label.text = string.Format("{0:00}", value);
			if (this.timeLimit < 33f)
			{
				this.label.color = Color.white;
				this.label.effectStyle = UILabel.Effect.Outline;
			}
			// Start must have set timeMax to 60 first; 30 seconds then gives 0.5.
			this.slider.sliderValue = this.timeLimit / this.timeMax;
		}
	}

	public void Start()
	{
		this.timeMax = 60f;
	}
}
