/*
 * One-shot landing animation. Make loads the prefab from Resources, parents it at a local position
 * and calls Init. Update destroys the object once the sprite animation stops playing.
 */
using UnityEngine;

public class LandingEffect : MonoBehaviour {
    public UISpriteAnimation anim;
    public UISprite sprite;

    private bool isStart;

	// Use this for initialization
	void Start () {
        Init();
	}

    public void Init()
    {
        anim.enabled = true;
        isStart = true;
    }

	// Update is called once per frame
	void Update () {
	    // isStart makes sure Destroy is requested only once.
	    if(isStart && !anim.isPlaying)
        {
            isStart = false;
            Destroy(gameObject);
        }
	}

    public static void Make( Vector3 localPosition, Transform parent)
    {
        GameObject ga = Resources.Load("Prefabs/Game/LandingEffect") as GameObject;
        Transform t = Instantiate(ga).transform;
        t.parent = parent;
        t.localScale = Vector3.one;
        t.localPosition = localPosition;
        t.SendMessage("Init");
    }
}
