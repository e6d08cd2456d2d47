/*
 * Maps logical gamer slots to controller PlayerIndex values through one static array that all
 * callers share, starting in order One to Four. The enum's int value is the array position, so
 * only 0 to 3 are valid.
 */
using Microsoft.Xna.Framework;

namespace Spirals
{
    class LogicalGamer
    {
        static readonly PlayerIndex[] playerIndices = new PlayerIndex[] 
            { 
                PlayerIndex.One, 
                PlayerIndex.Two, 
                PlayerIndex.Three, 
                PlayerIndex.Four 
            };

        public static PlayerIndex GetPlayerIndex(LogicalGamerIndex index)
        {
            return playerIndices[(int)index];

        }

        public static void SetPlayerIndex(LogicalGamerIndex gamerIndex,
            PlayerIndex playerIndex)
        {
            playerIndices[(int)gamerIndex] = playerIndex;
        }
    }
}
