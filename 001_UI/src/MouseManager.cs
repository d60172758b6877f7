/*
 * Component that requires a BoxCollider and holds a game rules reference and drag fields; Awake
 * does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class MouseManager : MonoBehaviour {
    public GameRules Pr_GameRules { get; internal set; }

    private bool vrcDragging = false;
    private List<TouchUserInfo> vrcTouches;

    void Awake () {
		
	}
}
