/*
 * Drives a floating crystal. A coroutine bobs it and tints it by level, turning it gray while the
 * nexus is not alive, while child corbit objects circle it and two shield sprites show by skill
 * and guard state. Awake gathers and hides the orbits and gives each one an evenly spaced start
 * angle. setorbits picks which orbits show and with what sprite, and Update turns the shown ones.
 * setlevel only stores a color, which Move applies on its next step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cyrstalbob : MonoBehaviour
{
	public Color nexusco0 = Color.white;

	public Color nexusco1 = Color.white;

	public Color nexusco2 = Color.white;

	public Color nexusco3 = Color.white;

	private Vector3 upperpos;

	private Vector3 lowerpos;

	public SpriteRenderer sp;

	private Color goodcolor = Color.white;

	public List<corbit> orbits = new List<corbit>();

	public List<Sprite> orbitsp = new List<Sprite>();

	private List<double> orbitrange = new List<double>();

	public Sprite eshield0;

	public Sprite eshield1;

	public Sprite bshield;

	public SpriteRenderer shieldbody;

	public SpriteRenderer barryshield;

	private Vector3 orbvec;

	/// <summary>
	/// Level maps to a color by upper bounds: 120 passes 100 and lands on magenta, 0 gives white
	/// and negatives give red.
	/// </summary>
	public void setlevel(int level)
	{
		if (level == 0)
		{
			goodcolor = Color.white;
		}
		else if (level <= 5)
		{
			goodcolor = Color.red;
		}
		else if (level <= 15)
		{
			goodcolor = Color.blue;
		}
		else if (level <= 45)
		{
			goodcolor = Color.yellow;
		}
		else if (level <= 100)
		{
			goodcolor = Color.green;
		}
		else if (level <= 150)
		{
			goodcolor = Color.magenta;
		}
		else if (level <= 200)
		{
			goodcolor = values.mm.fakeblue;
		}
		else if (level <= 300)
		{
			goodcolor = Color.cyan;
		}
		else if (level <= 400)
		{
			goodcolor = values.mm.orange;
		}
		else if (level <= 500)
		{
			goodcolor = nexusco0;
		}
		else if (level <= 600)
		{
			goodcolor = nexusco1;
		}
		else if (level <= 700)
		{
			goodcolor = nexusco2;
		}
		else if (level <= 800)
		{
			goodcolor = nexusco3;
		}
		else
		{
			goodcolor = values.mm.topther;
		}
	}

	private void Start()
	{
		// The bob range runs from 0.09 above to 0.15 below the placed position.
		upperpos = transform.position;
		upperpos.y += 0.09f;
		lowerpos = transform.position;
		lowerpos.y -= 0.15f;
		StartCoroutine("Move");
		sp.sortingOrder = values.mm.sortz(transform);
	}

	private void Awake()
	{
		orbits = new List<corbit>(GetComponentsInChildren<corbit>());
		// Start angles are spread evenly, so four orbits get 0, 90, 180 and 270. orbitrange stays
		// index-aligned with orbits, which Update relies on.
		double spacing = 360f / orbits.Count;
		int index = 0;
		foreach (corbit orbit in orbits)
		{
			orbit.gameObject.SetActive(false);
			orbitrange.Add(index * spacing);
			index++;
		}
	}

	private IEnumerator Move()
	{
		bool okay = true;
		bool up = true;
		// Starting at 0.5 puts the first step midway. Each 0.03 step waits 0.035 s, so a
		// half-swing from 0.5 to 1 takes about 17 steps. While the nexus is down, dur is kept, so
		// the bob resumes where it stopped.
		float dur = 0.5f;
		while (okay)
		{
			if (!values.mm.S.nexusalive)
			{
				sp.color = Color.gray;
			}
			else
			{
				sp.color = goodcolor;
				if (up)
				{
					dur += 0.03f;
					transform.position = Vector3.Lerp(lowerpos, upperpos, dur);
					if (dur >= 1f)
					{
						up = false;
					}
				}
				else
				{
					dur -= 0.03f;
					transform.position = Vector3.Lerp(lowerpos, upperpos, dur);
					if (dur <= 0f)
					{
						up = true;
					}
				}
			}
			yield return new WaitForSeconds(0.035f);
		}
	}

	public void setorbits(List<int> ob)
	{
		List<int> spriteids = new List<int>();
		for (int i = 0; i < ob.Count; i++)
		{
			spriteids.Add(ob[i]);
		}
		// Adds one extra sprite id 4 per held item equal to 2, but the break once j passes 10 caps
		// these at 12.
		int count = values.mm.S.nexushelditems.FindAll(x => x == 2).Count;
		for (int j = 0; j < count; j++)
		{
			spriteids.Add(4);
			if (j > 10)
			{
				break;
			}
		}
		RXRandom.Shuffle(spriteids);
		foreach (corbit orbit in orbits)
		{
			orbit.gameObject.SetActive(false);
		}
		for (int k = 0; k < spriteids.Count; k++)
		{
			orbits[k].gameObject.SetActive(true);
			orbits[k].body.sprite = orbitsp[spriteids[k]];
			// With two or more orbits, this shows at most orbits.Count - 1 of them, and any
			// shuffled ids left over are dropped.
			if (k + 2 >= orbits.Count)
			{
				break;
			}
		}
	}

	private void Update()
	{
		if (Time.timeScale < 1f)
		{
			return;
		}
		for (int i = 0; i < orbits.Count; i++)
		{
			if (orbits[i].gameObject.activeSelf)
			{
				// Each active orbit's angle grows by one per frame, and the orbit is placed 0.25
				// out and 0.15 up from the crystal.
				orbitrange[i]++;
				orbvec = miscfunctions.RotateV3(transform.position, orbitrange[i], 0.25f);
				orbvec.y += 0.15f;
				orbits[i].transform.position = orbvec;
			}
		}
		bool shielded = false;
		if (values.mm.skillsup.Count > 0)
		{
			if (values.mm.hasskill("ellen"))
			{
				shielded = true;
				shieldbody.transform.Rotate(0f, 0f, 1f);
				// Swapping sprites every frame animates the shield. If both skills are held, the
				// two spins cancel and the color ends black.
				shieldbody.sprite = ((shieldbody.sprite != eshield0) ? eshield0 : eshield1);
				shieldbody.color = Color.white;
			}
			if (values.mm.hasskill("ellenalt"))
			{
				shielded = true;
				shieldbody.transform.Rotate(0f, 0f, -1f);
				shieldbody.sprite = ((shieldbody.sprite != eshield0) ? eshield0 : eshield1);
				shieldbody.color = Color.black;
			}
			if (shielded)
			{
				shieldbody.gameObject.SetActive(true);
			}
			else
			{
				shieldbody.gameObject.SetActive(false);
			}
		}
		else
		{
			shieldbody.gameObject.SetActive(false);
		}
		if (values.mm.barryguardtick > 0)
		{
			barryshield.gameObject.SetActive(true);
			barryshield.transform.Rotate(0f, 0f, 3f);
		}
		else
		{
			barryshield.gameObject.SetActive(false);
		}
	}
}
