/*
 * Stand-in for Kino's Bloom image effect (a camera's post-process): nothing is drawn here, so the
 * effect keeps its settings only.
 */
using UnityEngine;

namespace Kino
{
	public class Bloom : MonoBehaviour
	{
		[SerializeField] private float _intensity = 0.8f;

		public float intensity { get { return _intensity; } set { _intensity = value; } }
	}
}
