/*
 * Shows a "+N" label for half a second, then fades it out over another half second and hides it.
 * Show restarts the sequence from full alpha; Update acts only in the SHOW and HIDING states, and
 * the component is disabled in WAIT and HIDE, so nothing runs between bonuses.
 */
using UnityEngine;
public class TimeBonus : MonoBehaviour
{
    private enum STATE
    {
        WAIT = 0,
        SHOW = 1,
        HIDE = 2,
        HIDING = 3
    }

    private const float HIDING_TIME = 0.5f;

    private const float SHOW_TIME = 0.5f;

    public UILabel label;

    private float timeCheck;

    private TimeBonus.STATE state;

    private void Start()
    {
        base.enabled = false;
    }

    private void Update()
    {
        this.timeCheck += Time.deltaTime;
        switch (this.state)
        {
            case TimeBonus.STATE.SHOW:
            {
                // The timer is reset so the fade below starts from full alpha.
                if (this.timeCheck >= SHOW_TIME)
                {
                    base.enabled = false;
                    this.timeCheck = 0f;
                    this.state = TimeBonus.STATE.HIDING;
                    base.enabled = true;
                }
                break;
            }
            case TimeBonus.STATE.HIDING:
            {
                // Alpha falls linearly: 0.25 seconds into hiding it is 0.5, and at 0.5 seconds it
                // reaches zero just as Hide runs.
                this.label.alpha = 1f - this.timeCheck / HIDING_TIME;
                if (this.timeCheck >= HIDING_TIME)
                {
                    base.enabled = false;
                    this.Hide();
                }
                break;
            }
            default:
            {
                return;
            }
        }
    }

    public void Show(int combo)
    {
        this.label.text = "+" + combo.ToString();
        this.label.alpha = 1f;
        this.state = TimeBonus.STATE.SHOW;
        this.timeCheck = 0f;
        base.enabled = true;
    }

    /// <summary>
    /// Can be called directly to cut the label off at any point; it stops updates before clearing
    /// alpha.
    /// </summary>
    public void Hide()
    {
        base.enabled = false;
        this.state = TimeBonus.STATE.HIDE;
        this.label.alpha = 0f;
    }
}
