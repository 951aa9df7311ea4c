/*
 * Drives one visual effect: an Animation stopped in Awake and replayed by PlayEffect, a particle
 * system, a sprite element to tint and rotate, and sound clips played through Sounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffect : MonoBehaviour {

    public ParticleSystem Particles;
    public GameObject element;
    public List<AudioClip> sounds;

    Animation animator;
	// Use this for initialization
	void Awake () {
        animator = GetComponent<Animation>();
        animator.Stop();
	}
	
	public void EmitParticles()
    {
        Particles.Play();
    }

    public void PlayEffect()
    {
        animator.Play();
    }

    public void PlaySound(int index, bool randomPitch = false)
    {
        float pitch = 1f;
        if (randomPitch)
            pitch = 0.8f + UnityEngine.Random.value * 0.4f;
        else pitch = 1f;
        Sounds.instance.Play(sounds[index], pitch);
    }

    public void RotateElement(float angle)
    {
        // Adds to the current rotation rather than setting it.
        element.transform.Rotate(new Vector3(0, 0, angle));
    }

    public void SetColor(Color c)
    {
        element.GetComponent<SpriteRenderer>().color = c;
        // Setting startColor through the main module changes the system itself.
        var main = Particles.main;
        main.startColor = c;
    }

    public void SetSecondLine(bool second)
    {
        // Moves the effect to the first or second line's height and depth.
        if (!second)
            transform.localPosition = new Vector3(0, 2.31f, 30);
        else
            transform.localPosition = new Vector3(0, 3.5f, 35);
    }
}
