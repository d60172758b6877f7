/*
 * Shows, hides and tints a trail effect. Awake hides the container, ActivateParticles and
 * DeactivateParticles toggle its active state, and SetParticlesColor replaces the start color of
 * the particle system's main module.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TrailParticleManager : MonoBehaviour
    {
        #region Editor Fields

        [SerializeField]
        private GameObject _particleContainer;

        [SerializeField]
        private ParticleSystem _particleSystem;

        #endregion Editor Fields

        #region MonoBehavior

        private void Awake()
        {
            DeactivateParticles();
        }

        public void ActivateParticles()
        {
            _particleContainer.SetActive(true);
        }

        public void DeactivateParticles()
        {
            _particleContainer.SetActive(false);
        }

        public void SetParticlesColor(Color color)
        {
            // With no particle system assigned, the color call does nothing.
            if (_particleSystem != null)
            {
                ParticleSystem.MainModule main = _particleSystem.main;
                main.startColor = new ParticleSystem.MinMaxGradient(color);
            }
        }

        #endregion MonoBehavior
    }
}
