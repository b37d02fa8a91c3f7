/*
 * Shows the fever gauge as a row of flowers under flowerSet. Setting FeverGage turns the value
 * into a ratio (value / 10) and shows the flowers whose x falls in a moving band, each after a
 * delay based on its x. Once the ratio reaches 1 and fever mode is not already on, it plays the
 * fever sound and starts fever mode. Half a second later it switches to the fever background and
 * blooms every flower. FeverEnd puts the normal background back. Start fills the flower array that
 * SetFlower loops over, so the gauge should only be set after Start.
 */
using UnityEngine;
using System.Collections;

public class FeverEffect : MonoBehaviour {
	private const float flash_time = 0.05f;

    public GameObject feverBgImgs;
    public GameObject nomalBgImgs;

    private int feverGage;

    public Transform flowerSet;
    private FeverFlower[] flowers;

    public int FeverGage
    {
        get { return feverGage; }
        set {
            feverGage = value;
            SetFlower(value / 10.0f);
        }
    }

	// Use this for initialization
	void Start () {
		enabled = false;
        InitFlowers();
	}

    private void SetFlower(float ratio)
    {
        // The gauge spans x from -320 to 320. For example, ratio 0.5 gives destParam 0 and
        // tailParam -64, so flowers with x in [-64, 0] appear after (x + 64) / 64 seconds, that is
        // 0 to 1 s. Flowers right of 0 are hidden, and those left of -64 are left as they are.
        float stParam = 0 - (320);
        float edParam = 320 + 320;
        float destParam = stParam + (edParam * ratio);
        float tailParam = destParam - (edParam * 0.1f);

        foreach ( FeverFlower flower in flowers )
        {
            if (flower.transform.localPosition.x < tailParam || flower.transform.localPosition.x > destParam)
            {
                if (flower.transform.localPosition.x > destParam)
                {
                    flower.Show(false);
                }

                continue;
            }

            float time = (flower.transform.localPosition.x - tailParam) / 64;
            ShowFlower(flower, time);
        }

        // Reached at a gauge value of 10 or more.
        if(ratio >= 1)
        {
            BloomFlowers();
        }
    }

    private void InitFlowers()
    {
        flowers = new FeverFlower[flowerSet.childCount];
        for (int i = 0; i < flowerSet.childCount; i++)
        {
            flowers[i] = flowerSet.GetChild(i).gameObject.GetComponent<FeverFlower>();
            flowers[i].Init();
        }
    }

    private void BloomFlowers()
    {
        if (StoneManager.GetInstance().IsFeverMode() == true)
        {
            return;
        }

        StartCoroutine(_bloomFlower());
    }

    IEnumerator _bloomFlower()
    {
        SoundManager.GetInstance().PlayFever();
        StoneManager.GetInstance().StartFeverMode();

        yield return new WaitForSeconds(0.5f);

        FeverStart();

        foreach(FeverFlower flower in flowers)
        {
            flower.Bloom();
        }
    }


    private void ShowFlower(FeverFlower flower, float delay)
    {
        StartCoroutine(_showFlower(flower, delay));
    }

    IEnumerator _showFlower(FeverFlower flower, float delay)
    {
        yield return new WaitForSeconds(delay);
        flower.Show(true);
    }

    public void FeverStart ()
    {
        feverBgImgs.SetActive(true);
        nomalBgImgs.SetActive(false);
    }

    /// <summary>
    /// Also reactivates this object, so it can be called after the effect was hidden.
    /// </summary>
    public void FeverEnd()
    {
        gameObject.SetActive(true);
        feverBgImgs.SetActive(false);
        nomalBgImgs.SetActive(true);
    }

    private Vector3 GetRandomDestination()
    {
        Vector3 destination = Vector3.zero;
        Vector2 blockSize = new Vector3(45, 90);

        // Picks a random point in x [-320, 320] and y [-640, 335], then subtracts the remainder to
        // snap toward zero onto a 45 by 90 grid: x 100 becomes 90, and x -100 becomes -90.
        destination.x = Random.Range(-320f, 320f);
        destination.x -= destination.x % blockSize.x;
        destination.y = Random.Range(-640f, 335f);
        destination.y -= destination.y % blockSize.y;

        return destination;
    }
}
