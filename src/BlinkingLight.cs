/*
 * Switches this object's Light and SpriteRenderer together from a coroutine started in Start. Both
 * hold the StartOn state for Delay seconds, then alternate between the opposite state and StartOn,
 * each phase lasting Period seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Light))]
[RequireComponent(typeof(SpriteRenderer))]
public class BlinkingLight : MonoBehaviour
{
	public float Period;
	public float Delay;
	public bool StartOn;
	// Use this for initialization
	void Start ()
	{
	    StartCoroutine(blinker());
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    IEnumerator blinker()
    {
        var light = GetComponent<Light>();
        var spriteRender = GetComponent<SpriteRenderer>();
        light.enabled = StartOn;
        spriteRender.enabled = StartOn;
        yield return new WaitForSeconds(Delay);
        // The loop never exits on its own. One full cycle lasts twice Period, so Period 0.5 gives
        // one blink per second.
        while (true)
        {
            light.enabled = !StartOn;
            spriteRender.enabled = !StartOn;
            yield return new WaitForSeconds(Period);
            light.enabled = StartOn;
            spriteRender.enabled = StartOn;
            yield return new WaitForSeconds(Period);
        }
    }
}
