/*
 * Turns a particle container on or off and sets the particle start colour. Awake hides the
 * container, so the particles stay off until ActivateParticles is called.
 */
using UnityEngine;

public class TrailParticleManager : MonoBehaviour {
    public GameObject ParticleContainer;
    public ParticleSystemRenderer ParticleSystemRenderer;
    public ParticleSystem ParticleSystem;

	void Awake () {
        this.DeactivateParticles();
	}

    void Start() {
    }

    public void ActivateParticles() {
        ParticleContainer.SetActive(true);
    }

    public void DeactivateParticles(){
        ParticleContainer.SetActive(false);
    }

    public void SetParticlesColor(Color vrpColor) {
        if (ParticleSystem != null) {
            // The main module is a struct, but its setters write straight through to the particle
            // system, so changing this local copy changes the start colour.
            var vrlMainModule = ParticleSystem.main;
            vrlMainModule.startColor = new ParticleSystem.MinMaxGradient(vrpColor);
        }
    }

    void Update() {
    }
}
