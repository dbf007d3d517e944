using UnityEngine;

public class sortonce : MonoBehaviour
{
	private void Start()
	{
		SpriteRenderer component = GetComponent<SpriteRenderer>();
		if (component != null)
		{
			component.sortingOrder = values.mm.sortz(component.transform);
		}
		Object.Destroy(this);
	}

	private void Update()
	{
	}
}
