/*
 * Pulses the object's scale between 87.5% and 112.5% of its start size, taking 40 frames each way
 * and beginning with a shrink. The pulse freezes while the time scale is below 1.
 */
using UnityEngine;

public class cwarningbob : MonoBehaviour
{
	private Vector3 startsize;

	private bool up;

	private float dur;

	private Vector3 maxsize;

	private Vector3 minsize;

	private void Start()
	{
		startsize = transform.localScale;
		maxsize = startsize * 1.125f;
		minsize = startsize * 0.875f;
	}

	private void Update()
	{
		if (Time.timeScale < 1f)
		{
			return;
		}
		if (up)
		{
			dur += 0.025f;
			transform.localScale = Vector3.Lerp(minsize, maxsize, dur);
			if (dur >= 1f)
			{
				up = false;
				dur = 0f;
			}
		}
		else
		{
			dur += 0.025f;
			transform.localScale = Vector3.Lerp(maxsize, minsize, dur);
			if (dur >= 1f)
			{
				up = true;
				dur = 0f;
			}
		}
	}
}
