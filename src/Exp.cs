/*
 * Sets the slider's value once at start from the user's exp.
 */
using UnityEngine;

public class Exp : MonoBehaviour
{
    public UISlider slider;

    void Start()
    {
        slider.sliderValue = UserData.exp;
    }
}
