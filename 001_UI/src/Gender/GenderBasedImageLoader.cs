/*
 * Sets this object's Image sprite once on awake from the "currentGender" scene parameter that
 * SelectGender stores. MEN shows _men, and any other value shows _women.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace Gender
{
    [RequireComponent(typeof(Image))]
    public class GenderBasedImageLoader : CoreBehaviour
    {
        [SerializeField] private Sprite _men;
        [SerializeField] private Sprite _women;

        protected override void OnAwake()
        {
            base.OnAwake();
            var currentGender = (GenderType)UI.CoreSceneManager.GetParam("currentGender");
            GetComponent<Image>().sprite = currentGender == GenderType.MEN ? _men : _women;
        }
    }
}
