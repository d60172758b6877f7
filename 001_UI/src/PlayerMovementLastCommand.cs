using UnityEngine;

/// <summary>
/// Gives info about what we should invoke from last interrupt
/// </summary>
public class PlayerMovementLastCommand
{
    public PlayerMovementLastCommand(Vector3 vrpPosition, bool vrpForceReset, En_PlayerMovementType vrpMovementType)
    {
        Pr_Position = vrpPosition;
        Pr_ForceResetAnimation = vrpForceReset;
        Pr_PlayerMovementType = vrpMovementType;
    }

    public Vector3 Pr_Position { get; internal set; }
    public bool Pr_ForceResetAnimation { get; internal set; }
    public En_PlayerMovementType Pr_PlayerMovementType { get; internal set; }

    /// <summary>
    /// Invokes the last command. Returns true if movement invoked, false if not (cant move etc, null movement)
    /// </summary>
    /// <param name="vrpMovement">Vrp movement.</param>
    public static bool InvokeLastCommand(PlayerMovement vrpMovement)
    {
        if (vrpMovement == null)
        {
            return false;
        }

        PlayerMovementLastCommand lvcLastCommand = vrpMovement.Pr_LastCommand;
        if (lvcLastCommand == null)
        {
            return false;
        }

        //InvokeLastCommand from last command 
        return vrpMovement.MovePlayerToPosition(
            lvcLastCommand.Pr_Position, 
            lvcLastCommand.Pr_PlayerMovementType, 
            lvcLastCommand.Pr_ForceResetAnimation);
    }

    public override string ToString()
    {
        return "PMLC = " + Pr_Position;
    } 
}
