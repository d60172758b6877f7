/*
 * Shows force charge progress as one of a set of sprites. Each frame while its canvas is visible,
 * it reads the force function's 0–1 time fraction and picks the nearest sprite. Create puts it
 * under a parent and binds the force function.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Legacy.TeamsAndContenders
{
    public class CrosshairForceRenderer : MonoBehaviour
    {
        [SerializeField] private GameObject _forceCanvas;
        [SerializeField] private Image _forceBackground;

        [SerializeField] private Sprite[] _progressSprites;

        private CrosshairForceFunction _force;
        
        public static CrosshairForceRenderer Create(GameObject prefab, Transform parent, 
            CrosshairForceFunction forceFunction)
        {
            GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            CrosshairForceRenderer render = obj.GetComponent<CrosshairForceRenderer>();
            if (render == null)
            {
                Destroy(obj);
                // If the prefab lacks the component, the new object is destroyed and null is
                // returned.
                return null;
            }

            obj.transform.SetParent(parent);
            obj.transform.localPosition = Vector3.zero;
            render.Init(forceFunction);
            return render;
        }

        public void SetObjectVisibility(bool visible)
        {
            _forceCanvas.SetActive(visible);
        }

        public bool IsVisible => _forceCanvas.activeInHierarchy;

        private void Init(CrosshairForceFunction force)
        {
            _force = force;
        }

        private void SetSpriteIndex(int index)
        {
            _forceBackground.sprite = _progressSprites[index];
        }

        private void Update()
        {
            if (IsVisible && _force != null)
            {
                float time = _force.GetTimeCalculations();
                SetSpriteIndex(GetSpriteIndexFromTime(time));
            }
        }

        private int GetSpriteIndexFromTime(float time)
        {
            // With 5 sprites, time 0.6 gives round(4 × 0.6) = 2 and time 0.9 gives round(3.6) = 4.
            // Zero or negative times give the first sprite.
            if (Mathf.Approximately(time, 0) || time < 0)
                return 0;

            return (Mathf.RoundToInt((_progressSprites.Length - 1) * time));
        }
    }
}
