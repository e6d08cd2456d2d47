using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spirals
{
    /// <summary>
    /// Enumerates the indices used to reference players in a networked game.
    /// </summary>
    public enum LogicalGamerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    /// <summary>
    /// Data used to draw and filter particles.
    /// </summary>
    public struct ParticlePositionOrientation
    {
        /// <summary>
        /// A struct, so assigning it copies all four fields.
        /// </summary>
        public Vector2 Position;
        public Color Color;
        public float Scaling;
        /// <summary>
        /// Stored as double, so it must be cast to float wherever drawing calls take a float angle.
        /// </summary>
        public double Rotation;
    }
}
