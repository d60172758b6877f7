/*
 * Shows one AI debug option inside the debug panel and passes clicks on it back to the panel. Init
 * stores the panel and the enum value, sets the label text by checking the value against the five
 * AI debug enum types, and colours the label by whether the panel lists the value as active. A
 * click plays the button sound and hands the value to the panel's OnOptionClick.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DebugItem : MonoBehaviour {
    public Text ItemName;

    public Color ActiveColor;
    public Color NormalColor;

    private Enum vrcOptionEnum;
    private DebugPanel vrcManager;

    /// <summary>
    /// This must run before OnBtnClick, because the click handler uses the stored panel without a
    /// null check.
    /// </summary>
    public void Init(DebugPanel vrpManager, Enum vrpValue) {
        this.vrcOptionEnum = vrpValue;
        this.vrcManager = vrpManager;

        this.InitInternal();
    }

    /// <summary>
    /// A value that matches none of the five types keeps whatever text the label already had, but
    /// it is still coloured.
    /// </summary>
    private void InitInternal() {
        if (this.vrcOptionEnum is En_AIDebugServ) {
            En_AIDebugServ vrlValue = (En_AIDebugServ)this.vrcOptionEnum;
            this.ItemName.text = vrlValue.GetDisplayText();
        }

        if (this.vrcOptionEnum is En_AIDebugStrike) {
            En_AIDebugStrike vrlValue = (En_AIDebugStrike)this.vrcOptionEnum;
            this.ItemName.text = vrlValue.GetDisplayText();
        }

        if (this.vrcOptionEnum is EN_AIDebugBlock) {
            EN_AIDebugBlock vrlValue = (EN_AIDebugBlock)this.vrcOptionEnum;
            this.ItemName.text = vrlValue.GetDisplayText();
        }

        if (this.vrcOptionEnum is En_AIDebugDefenseReceive) {
            En_AIDebugDefenseReceive vrlValue = (En_AIDebugDefenseReceive)this.vrcOptionEnum;
            this.ItemName.text = vrlValue.GetDisplayText();
        }

        if (this.vrcOptionEnum is En_AIDebugPassReceive) {
            En_AIDebugPassReceive vrlValue = (En_AIDebugPassReceive)this.vrcOptionEnum;
            this.ItemName.text = vrlValue.GetDisplayText();
        }

        this.SetActive();
    }

    /// <summary>
    /// The colour is read only during initialisation, so it changes only when Init is called again.
    /// </summary>
    private void SetActive() {
        bool vrlIsActive = vrcManager.IsActiveOption(this.vrcOptionEnum);
        this.ItemName.color = vrlIsActive ? this.ActiveColor : this.NormalColor;
    }

    public void OnBtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        vrcManager.OnOptionClick(this.vrcOptionEnum);
    }
}
