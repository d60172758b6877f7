using UnityEngine;

namespace Legacy.TeamsAndContenders.Ai
{
   /// <summary>
   /// What an AI decided for its next pass: where it goes, how long it flies and which crosshair
   /// size it waits for.
   /// </summary>
   public class AiPassInfo
   {
      public float BestSize;
      public float BestSizeEpsilon;
      public bool PassShouldNotBeReceiver;
      public Vector3 PositionPass;
      public bool ShouldNotReceivePass;
      public bool TimeIsControlledByScale;
      public float TimePass;
   }
}
