/*
 * Shows one coach-time message slot with an icon and text. SetData stores the slot and message
 * ids, then fades in the new text and icon after a given delay. A click passes both ids to the
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoachTimeUISlot : MonoBehaviour
{
    public Image Icon;
    public Text Msg;
    public CoachTimeManager Manager;

    /// <summary>
    /// Both ids stay at −1 until SetData is called, so a click before that reports −1.
    /// </summary>
    public long SlotId = -1;
    public long MsgId = -1;

    public void SetData(long vrpSlotId, CoachTimeMsg vrpSlotData, Sprite vrpIcon, float vrpAnimateDelay)
    {
        SlotId = vrpSlotId;
        MsgId = vrpSlotData.Pr_Id;

        string vrlNewText = vrpSlotData.GetTranslateForCurrentLanguage().Pr_Text;

        AnimateText(vrpAnimateDelay, vrlNewText);
        AnimateIcon(vrpAnimateDelay, vrpIcon);
    }

    private void AnimateIcon(float vrpAnimateDelay, Sprite vrpNewIcon)
    {
        // Alpha drops to 0 at once, so the old icon is hidden during the delay. The sprite is
        // swapped when the flow begins and then fades to full alpha over 0.5 s. The text uses the
        // same steps.
        Color vrlColor = Icon.color;
        vrlColor.a = 0;
        Icon.color = vrlColor;
        vrlColor.a = 1;

        //transform
        GoTween vrlTween = new GoTween(Icon, 0.5f, new GoTweenConfig().colorProp("color", vrlColor).setEaseType(GoEaseType.SineIn));

        GoTweenFlow vrlFlow = new GoTweenFlow();
        vrlFlow.insert(vrpAnimateDelay, vrlTween);
        vrlFlow.setOnBeginHandler((x) =>
        {
            Icon.sprite = vrpNewIcon;
        });
        vrlFlow.play();
    }

    private void AnimateText(float vrpAnimateDelay, string vrpNewText)
    {
        Color vrlColor = Msg.color;
        vrlColor.a = 0;
        Msg.color = vrlColor;
        vrlColor.a = 1;

        //transform
        GoTween vrlTween = new GoTween(Msg, 0.5f, new GoTweenConfig().colorProp("color", vrlColor).setEaseType(GoEaseType.SineIn));

        GoTweenFlow vrlFlow = new GoTweenFlow();
        vrlFlow.insert(vrpAnimateDelay, vrlTween);
        vrlFlow.setOnBeginHandler((x) =>
        {
            Msg.text = vrpNewText;
        });
        vrlFlow.play();
    }

    public void OnSlotBtnClick()
    {
        // With no manager assigned, clicks are ignored.
        if (Manager != null)
        {
            Manager.OnTrainerTimeSlotBtnClick(SlotId, MsgId);
        }
    }
}
