/*
 * Sets the sprite's sorting order once at start, then destroys this component.
 */
using UnityEngine;

public class sortonce : MonoBehaviour
{
	private void Start()
	{
		SpriteRenderer sp = GetComponent<SpriteRenderer>();
		if (sp != null)
		{
			sp.sortingOrder = values.mm.sortz(sp.transform);
		}
		Object.Destroy(this);
	}

	private void Update()
	{
	}
}
