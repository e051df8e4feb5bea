/*
 * Plays this object's animation clips in random order. OnEnable records each clip's name and
 * length, then starts a random clip at a random point in it. Each time the scheduled end passes,
 * Update plays another random clip, which may be the same one.
 */
using UnityEngine;
using System.Collections.Generic;


public class SwitchAnimation : MonoBehaviour
{

	// Use this for initialization
	void OnEnable()
	{
        anim = animation;
        fNextSwitchTime = 0;

        listName = new List<string>();
        listfTime = new List<float>();

        foreach (AnimationState state in anim)
        {
            listName.Add(state.name);
            listfTime.Add(state.length);
        }

        int iIndex = Random.Range(0, listName.Count);
        float fTime = Random.Range(0, listfTime[iIndex]);

        Debug.Log(iIndex + " " + fTime);

        animation[listName[iIndex]].time = fTime;
        anim.Play(listName[iIndex]);
        // For example, a 2 s clip started at 0.5 s switches 1.5 s later.
        fNextSwitchTime = Time.time + listfTime[iIndex] - fTime;
	}


    float fNextSwitchTime = 0;

    List<float> listfTime;
    List<string> listName;

    Animation anim;
	// Update is called once per frame
	void Update()
	{
		if (Time.time > fNextSwitchTime)
		{
            int iIndex = Random.Range(0, listName.Count);

            anim.Play(listName[iIndex]);
            fNextSwitchTime = Time.time + listfTime[iIndex];
		}
	}
}
