/*
 * Draws a crosshair accuracy function as a sprite. Each frame while the sprite is shown, it polls
 * the function, which recalculates its values. It sets the sprite to the resulting scale and
 * blends its color from the starting to the ending color by elapsed time fraction. Create is the
 * entry point because Init is private. CurrentLifeTime counts only frames in which values were
 * drawn.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class CrosshairAccuracyRenderer : MonoBehaviour
    {
        [SerializeField] private GameObject _accuracyObject;
        [SerializeField] private SpriteRenderer _accuracySprite;
        [SerializeField] private Transform _accuracyScaleTransform;

        public Color CurrentColor => _accuracySprite.color;
        public float CurrentLifeTime { get; private set; }

        private Color _startingColor;
        private Color _endingColor;

        private CrosshairAccuracyFunction _accuracyFunction;

        private void Init(CrosshairAccuracyFunction accuracy, Color startingColor, Color endingColor)
        {
            _accuracyFunction = accuracy;
            _startingColor = startingColor;
            _endingColor = endingColor;
            SetColor(startingColor);
        }

        public static CrosshairAccuracyRenderer Create(GameObject prefab, Transform parent, CrosshairAccuracyFunction accuracy, Color startingColor, Color endingColor)
        {
            // The prefab must carry this component; otherwise the new object is destroyed and null
            // is returned. After parenting, its local position is zeroed so it sits at the
            // parent's origin.
            var obj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            var renderer = obj.GetComponent<CrosshairAccuracyRenderer>();
            
            if (renderer == null)
            {
                Destroy(obj);
                return null;
            }
            
            obj.transform.SetParent(parent);
            obj.transform.localPosition = Vector3.zero;
            renderer.Init(accuracy, startingColor, endingColor);

            return renderer;
        }

        public void SetObjectVisibility(bool visible)
        {
            _accuracyObject.SetActive(visible);

            if (visible)
            {
                // Showing the object restarts the life-time count; hiding does not reset it.
                CurrentLifeTime = 0f;
            }
        }

        public bool IsVisible()
        {
            // activeInHierarchy also counts the object as hidden when a parent is inactive.
            return _accuracyObject.activeInHierarchy;
        }
        
        private void Update()
        {
            if (IsVisible() && _accuracyFunction != null)
            {
                var accuracyInfo = _accuracyFunction.GetCurrentValues();

                if (accuracyInfo == null)
                    return;
                
                CurrentLifeTime += Time.deltaTime;
                
                _accuracyScaleTransform.localScale = new Vector3(accuracyInfo.Scale, accuracyInfo.Scale, accuracyInfo.Scale);
                // Color.Lerp clamps the fraction to 0-1, so the color stops at the ending color.
                SetColor(Color.Lerp(_startingColor, _endingColor, accuracyInfo.TimeCalculations));
            }
        }

        private void SetColor(Color color)
        {
            _accuracySprite.color = color;
        }
    }
}
