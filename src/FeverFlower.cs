/*
 * One flower on the fever gauge. Init records its resting position and animator. Show resets it to
 * that spot at full alpha, with the small sprite sized from its atlas inner rect, and sets the
 * animator's SHOW flag. Bloom switches to the big sprite. Then, for bloom_sec (0.5 s), Update
 * moves it toward a random destination, grows and spins it, and fades it out over the last 0.1 s.
 * After that it calls Show(false) and returns to Idle. ShowEnd starts Bloom again while a bloom is
 * flagged.
 */
using UnityEngine;

public class FeverFlower : MonoBehaviour {
    enum STATE { Idle, Show, Hide, Bloom }
    private const float bloom_sec = 0.5f;
    private const float none_fade_out_time = 0.4f;
    public UISprite sprite;
    private Vector3 destination;
    private Vector3 startPosition;
    private Vector3 moveVec;
    private Vector3 expandVec;
    private float radianSpeed;
    private float timeCheck;
    private bool isBloom;
    /// <summary>
    /// 1 / (0.5 - 0.4) = 10 per second, so alpha drops from 1 to 0 during the final 0.1 s.
    /// </summary>
    private float alphaSpeed = 1 / (bloom_sec - none_fade_out_time);
    private STATE state;
    private Animator animator;

    public void Init()
    {
        startPosition = this.transform.localPosition;
        animator = this.transform.GetComponent<Animator>();
    }

    private void SetRandomDestination()
    {
        Vector3 destination = startPosition;
        // The y offset is 100 times an integer from -5 to 7, with the sign flipped when the flower
        // sits below zero. The x offset is (int)(x / 160) * 90: x 250 gives 90, and x 100 gives 0.
        // A small random jitter is added, and the result is relative to startPosition.
        destination.y = 100 * Random.Range(-5, 8) * ( destination.y < 0 ? -1 : 1 );
        destination.x = (int)( destination.x / 160 ) * 90;
        Vector3 distVector = new Vector3(Random.Range(-10f, 10f), Random.Range(-20f, 20f));
        this.destination = startPosition + destination + distVector;
    }

    void Update()
    {
        if(state == STATE.Bloom)
        {
            timeCheck += Time.deltaTime;
            if(timeCheck >= none_fade_out_time)
            {
                // Fading starts only after 0.4 s of the bloom.
                sprite.alpha = 1 - ( ( timeCheck - none_fade_out_time ) * alphaSpeed );
            }

            this.transform.localPosition += moveVec * Time.deltaTime;
            sprite.transform.localScale += expandVec * Time.deltaTime;
            transform.Rotate(new Vector3(0, 0, radianSpeed * Time.deltaTime));

            // Show(false) puts position, scale and alpha back, so the flower can be shown again.
            if (timeCheck >= bloom_sec)
            {
                Show(false);
                state = STATE.Idle;
            }
        }
    }

    public void Show(bool isShow)
    {
        sprite.gameObject.SetActive(isShow);
        animator.SetBool("BLOOM", false);
        animator.SetBool("SHOW", isShow);

        state = isShow ? STATE.Show : STATE.Hide;

        sprite.alpha = 1;
        sprite.spriteName = "play_fever_flower";
        Rect rect = sprite.GetAtlasSprite().inner;
        this.transform.localScale = Vector3.one;
        this.transform.localPosition = startPosition;
        sprite.transform.localScale = new Vector3(rect.width, rect.height, 1);

        if (isShow == false)
        {
            isBloom = false;
            this.transform.localPosition = startPosition;
        }
    }

    public void ShowEnd()
    {
        if (isBloom)
        {
            Bloom();
        }
    }

    public void Bloom()
    {
        isBloom = true;
        // A negative spin rate that Update applies as degrees per second around z.
        radianSpeed = Random.Range(-10f, -360f);
        animator.SetBool("BLOOM", true);

        SetRandomDestination();

        // Measured from the current position, so the flower reaches the destination exactly when
        // bloom_sec runs out.
        moveVec = (destination - this.transform.localPosition) / bloom_sec;
        // The sprite scale is in pixels, set from the atlas rect, so this adds roughly 100 to 400
        // pixels per second.
        expandVec = (new Vector3(1, 1, 0) * Random.Range(0.5f, 2f) / bloom_sec) * 100;
        sprite.spriteName = "play_fever_flower_big";
        timeCheck = 0;
        state = STATE.Bloom;
    }
}
