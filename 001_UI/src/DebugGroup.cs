/*
 * Fills a debug panel section with one item per entry of the AI debug enum that matches Group.
 * Init stores the panel, then dispatches on Group to a per-category builder. Each builder walks
 * every value of its enum and skips entries with nothing to show. For each remaining value it
 * instantiates ItemPrefab under ItemsContent and passes the value and the panel to the new
 * DebugItem. Reload destroys the current items and runs the same dispatch again, so its items
 * receive whatever panel the last Init stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugGroup : MonoBehaviour
{
    public Text GroupName;
    public GameObject ItemsContent;
    public GameObject ItemPrefab;

    public En_DebugGroup Group;
    /// <summary>
    /// Set by Init and handed to every created item; it stays null until Init runs.
    /// </summary>
    DebugPanel vrcManager;

    public void Init(DebugPanel vrpManager)
    {
        vrcManager = vrpManager;
        InitInternal();
    }

    void InitInternal()
    {
        // A Group value outside these five cases builds no items.
        switch (Group)
        {
            case En_DebugGroup.BLOCK:
                InitBlockGroup();
                break;
            case En_DebugGroup.DEFENSE:
                InitDefenseGroup();
                break;
            case En_DebugGroup.PASS:
                InitPassGroup();
                break;
            case En_DebugGroup.SERVE:
                InitServeGroup();
                break;
            case En_DebugGroup.STRIKE:
                InitStrikeGroup();
                break;
        }
    }

    private void InitServeGroup()
    {
        En_AIDebugServ[] all = (En_AIDebugServ[])Enum.GetValues(typeof(En_AIDebugServ));
        foreach (En_AIDebugServ serv in all)
        {
            // Values for which HasAction returns false get no item.
            if (!serv.HasAction())
                continue;
            // Passing false for worldPositionStays keeps the prefab's local layout under the
            // content parent.
            GameObject item = Instantiate(ItemPrefab, ItemsContent.transform, false);
            DebugItem debugItem = item.GetComponent<DebugItem>();
            debugItem.Init(vrcManager, serv);
        }
    }

    private void InitStrikeGroup()
    {
        En_AIDebugStrike[] all = (En_AIDebugStrike[])Enum.GetValues(typeof(En_AIDebugStrike));
        foreach (En_AIDebugStrike strike in all)
        {
            if (!strike.HasAction())
                continue;
            GameObject item = Instantiate(ItemPrefab, ItemsContent.transform, false);
            DebugItem debugItem = item.GetComponent<DebugItem>();
            debugItem.Init(vrcManager, strike);
        }
    }

    private void InitPassGroup()
    {
        En_AIDebugPassReceive[] all = (En_AIDebugPassReceive[])Enum.GetValues(typeof(En_AIDebugPassReceive));
        foreach (En_AIDebugPassReceive pass in all)
        {
            if (!pass.HasAction())
                continue;
            GameObject item = Instantiate(ItemPrefab, ItemsContent.transform, false);
            DebugItem debugItem = item.GetComponent<DebugItem>();
            debugItem.Init(vrcManager, pass);
        }
    }
    public void Reload()
    {
        RemoveAllChilds();
        // Destroy is deferred to the end of the frame, so the new items coexist with the old ones
        // until then.
        InitInternal();
    }

    private void RemoveAllChilds()
    {
        // The count is read once; deferred destruction keeps every child indexable for the whole
        // loop.
        int childCount = ItemsContent.transform.childCount;

        for (int i = 0; i < childCount; i++)
        {
            GameObject child = ItemsContent.transform.GetChild(i).gameObject;
            Destroy(child);
        }
    }


    private void InitDefenseGroup()
    {
        En_AIDebugDefenseReceive[] all = (En_AIDebugDefenseReceive[])Enum.GetValues(typeof(En_AIDebugDefenseReceive));
        foreach (En_AIDebugDefenseReceive pass in all)
        {
            if (!pass.HasAction())
                continue;
            GameObject item = Instantiate(ItemPrefab, ItemsContent.transform, false);
            DebugItem debugItem = item.GetComponent<DebugItem>();
            debugItem.Init(vrcManager, pass);
        }
    }

    private void InitBlockGroup()
    {
        EN_AIDebugBlock[] all = (EN_AIDebugBlock[])Enum.GetValues(typeof(EN_AIDebugBlock));
        foreach (EN_AIDebugBlock pass in all)
        {
            // Blocks skip only NONE instead of asking HasAction.
            if (pass == EN_AIDebugBlock.NONE)
                continue;
            GameObject item = Instantiate(ItemPrefab, ItemsContent.transform, false);
            DebugItem debugItem = item.GetComponent<DebugItem>();
            debugItem.Init(vrcManager, pass);
        }
    }
}
