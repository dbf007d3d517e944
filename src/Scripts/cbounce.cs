/*
 * Pops a pickup sprite out of a point with a random physics kick and keeps its shadow under it by
 * raycast. After a fixed number of frames it flies the sprite to the main character and hides it.
 * TurnOn starts a cycle, Update counts frames and starts Escape, and Escape ends in TurnOff.
 */
using System;
using System.Collections;
using UnityEngine;

public class cbounce : MonoBehaviour
{
	public Rigidbody rb;

	public bool isactive;

	public SpriteRenderer spshadow;

	private int actimer;

	public SpriteRenderer spbody;

	public string mytype = string.Empty;

	public void TurnOn(Vector3 pos)
	{
		rb.isKinematic = false;
		transform.position = pos;
		rb.WakeUp();
		rb.AddForce(UnityEngine.Random.Range(-75f, 75f), UnityEngine.Random.Range(50f, 75f), UnityEngine.Random.Range(-75f, 75f));
		spbody.enabled = true;
		spshadow.enabled = true;
		isactive = true;
		// Counted down once per active frame. Update starts Escape only when this reaches exactly
		// zero, so 50 frames after TurnOn.
		actimer = 50;
	}

	public void TurnOff()
	{
		rb.Sleep();
		spbody.enabled = false;
		spshadow.enabled = false;
		isactive = false;
	}

	private void Awake()
	{
		rb.Sleep();
		spbody.enabled = false;
		spshadow.enabled = false;
		spshadow.sortingOrder = -30000;
	}

	private void Update()
	{
		if (!isactive)
		{
			return;
		}
		ShadowFix();
		actimer--;
		if (actimer == 0)
		{
			StartCoroutine("Escape");
		}
		spbody.sortingOrder = values.mm.sortz(transform);
	}

	private IEnumerator Escape()
	{
		spshadow.enabled = false;
		rb.isKinematic = true;
		float dur = 0f;
		Vector3 startpos = transform.position;
		while (dur < 1f)
		{
			Vector3 targett = values.mm.mainc.transform.position;
			targett.y += 0.25f;
			// The target is read again on every step, so the item follows a moving character.
			// Steps of 0.065 give 16 moves, the last at 0.975, before TurnOff hides it.
			transform.position = Vector3.Lerp(startpos, targett, dur);
			dur += 0.065f;
			yield return new WaitForSeconds(0.02f);
		}
		TurnOff();
	}

	private void ShadowFix()
	{
		if (!spshadow.enabled)
		{
			return;
		}
		RaycastHit hitInfo;
		if (Physics.Raycast(new Ray(transform.position, Vector3.down), out hitInfo, 1f, 256))
		{
			Vector3 shadowpos = hitInfo.point;
			shadowpos.z += 0.04f;
			shadowpos.y += 0.015f;
			spshadow.transform.position = shadowpos;
		}
	}
}
