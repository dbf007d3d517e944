/*
 * Has empty Awake and Update handlers, so it adds no behaviour.
 */
using UnityEngine;

public class land : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Update()
	{
	}
}
