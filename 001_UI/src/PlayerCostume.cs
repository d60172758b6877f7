using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;


/// <summary>
/// Player costums.
/// </summary>
public class PlayerCostume : MonoBehaviour, I_Player
{
	/// <summary>
	/// Reference to animations.
	/// </summary>
	public SkeletonAnimation SkeletonAnimation;

    /// <summary>
    /// Cache
    /// </summary>
    private Slot vrcLeftArm;
    private Slot vrcRightArm;
    private Slot vrcPants;
    private Slot vrcShirt;

    /// <summary>
    /// Gets the player.
    /// </summary>
    public PlayerScript Pr_Player { get; internal set; }

    void Start()
    {
    }

    /// <summary>
    /// Init the specified vrpPlayer.
    /// </summary>
    /// <param name="vrpPlayer">Vrp player.</param>
    public void Init(PlayerScript vrpPlayer)
    {
        Pr_Player = vrpPlayer;
    }

    /// <summary>
    /// Raises the animation event.
    /// </summary>
    private void OnAnimation(TrackEntry trackEntry)
    {
        // Reapplies the kit colours on animation events, because an animation can overwrite slot
        // colours.
        UpdateCostume();
    }

    /// <summary>
    /// Updates the costume.
    /// </summary>
    public void UpdateCostume(float vrpDelay = 0)
    {
        // Coroutines cannot start on an inactive object, so an inactive player is skipped and its
        // colours are not updated.
        if (gameObject.activeInHierarchy)
        {
            // Delays up to 0.01 seconds are treated as zero and the colours are applied at once.
            if (vrpDelay > 0.01f)
            {
                StartCoroutine(UpdateCostumeWithDelay(vrpDelay));
            }
            else
            {
                SetCostumeColors();
            }
        }
    }

    private IEnumerator UpdateCostumeWithDelay(float vrpDelay)
    {
        yield return new WaitForSeconds(vrpDelay);
        // The object may have been deactivated during the wait, so activity is checked again
        // before colouring.
        if (gameObject.activeInHierarchy)
        {
            SetCostumeColors();
        }
    }


    /// <summary>
    /// Sets the costume colors.
    /// </summary>
    private void SetCostumeColors()
    {
        Skeleton lvcSkeleton = SkeletonAnimation.skeleton;

        // Slots are looked up by name only once and cached, so later calls reuse the same Slot
        // objects.
        if (vrcShirt == null)
        {
            vrcShirt = lvcSkeleton.FindSlot("KOLOR_koszulka");
        }

        //Set koszulka
        TeamInfoUniformColors lvcColors = Pr_Player.Pr_TeamScript.Pr_TeamInfo.Pr_Team.Pr_Colors;
        // The libero wears its own kit colours; every other nominal position takes the regular
        // team colours.
        bool lvcIsLibero = Pr_Player.Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_PlayerPositionName.LIBERO;
        // The colour is written both to the shared SlotData and to the live Slot, so it survives
        // when the slot is reset to its setup colour and it also shows at once.
        SetColorOnSlotData(vrcShirt.Data, lvcIsLibero ? lvcColors.Pr_LiberoShirt : lvcColors.Pr_Shirt);
        vrcShirt.SetColor(lvcIsLibero ? lvcColors.Pr_LiberoShirt : lvcColors.Pr_Shirt);

        if (vrcPants == null)
        {
            vrcPants = lvcSkeleton.FindSlot("KOLOR_spodenki");
        }

        //Set spodenki
        SetColorOnSlotData(vrcPants.Data, lvcIsLibero ? lvcColors.Pr_LiberoPants : lvcColors.Pr_Pants);
        vrcPants.SetColor(lvcIsLibero ? lvcColors.Pr_LiberoPants : lvcColors.Pr_Pants);

        if (vrcLeftArm == null)
        {
            vrcLeftArm = lvcSkeleton.FindSlot("KOLOR_ramie_lewe");
        }

        //Set ramie lewe
        SetColorOnSlotData(vrcLeftArm.Data, lvcIsLibero ? lvcColors.Pr_LiberoArms : lvcColors.Pr_Arms);
        vrcLeftArm.SetColor(lvcIsLibero ? lvcColors.Pr_LiberoArms : lvcColors.Pr_Arms);

        if (vrcRightArm == null)
        {
            vrcRightArm = lvcSkeleton.FindSlot("KOLOR_ramie_prawe");
        }

        //Set ramie prawe
        SetColorOnSlotData(vrcRightArm.Data, lvcIsLibero ? lvcColors.Pr_LiberoArms : lvcColors.Pr_Arms);
        vrcRightArm.SetColor(lvcIsLibero ? lvcColors.Pr_LiberoArms : lvcColors.Pr_Arms);
    }

    /// <summary>
    /// Sets the color on slot data.
    /// </summary>
    /// <param name="vrpData">Vrp data.</param>
    /// <param name="vrpColor">Vrp color.</param>
    private void SetColorOnSlotData(SlotData vrpData, Color vrpColor)
    {
        vrpData.R = vrpColor.r;
        vrpData.G = vrpColor.g;
        vrpData.B = vrpColor.b;
        vrpData.A = vrpColor.a;
    }
}
