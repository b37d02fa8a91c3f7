/*
 * Plays a short explosion sound, then after 0.2 seconds replaces itself with a meat effect placed
 * 100 units higher under the same parent. MakeExplosion spawns the prefab at a fixed local spot
 * and scale, and the static mute flag applies to every instance whose Start runs afterwards.
 */
using System;
using UnityEngine;
public class AttackExplosion : MonoBehaviour
{
    private float removeTime = 0.2f;

    private bool delete;

    public static bool isMute;

    private void Start()
    {
        base.GetComponent<AudioSource>().mute = isMute;
        base.GetComponent<AudioSource>().Play();
    }

    private void Update()
    {
        // Counts down once per frame; disabling the component and setting delete together keep the
        // meat spawn from running a second time.
        this.removeTime -= Time.deltaTime;
        if (!this.delete && this.removeTime <= 0f)
        {
            base.enabled = false;
            this.delete = true;
            Vector3 position = base.transform.localPosition;
            position.y += 100f;
            MeatEffect meatEffect = MeatEffect.MakeMeat(base.transform.parent, position);
            meatEffect.MoveStart();
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    public static void MakeExplosion(Transform parent, Vector3 position)
    {
        GameObject prefab = Resources.Load("Particles/AttackExplosion") as GameObject;
        Transform tr = UnityEngine.Object.Instantiate(prefab).transform;
        tr.parent = parent;
        tr.localPosition = new Vector3(93f, 467f, 0f);
        tr.localScale = new Vector3(168f, 168f, 1f);
    }
}
