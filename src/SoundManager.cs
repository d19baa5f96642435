/*
 * Keeps one SoundManager alive across scene loads and exposes its audio sources through the static
 * instance property. A later copy that wakes destroys its own GameObject and leaves the first in
 * place.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	private static SoundManager Instance = null;

	public AudioSource buttonSound;
	public AudioSource cardSound;
	public AudioSource winSound;
	public AudioSource coinSound;
	public AudioSource bgSound;

	public static SoundManager instance
	{
		get
		{
			return SoundManager.Instance;
		}
	}
	private void Awake()
	{
		if (SoundManager.Instance != null && SoundManager.Instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		SoundManager.Instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}
}
