/*
 * Hides the object's renderer on wake and stores a typex string.
 */
using UnityEngine;

public class holder : MonoBehaviour
{
	public string typex = string.Empty;

	private void Awake()
	{
		GetComponent<Renderer>().enabled = false;
	}

	private void Start()
	{
	}
}
