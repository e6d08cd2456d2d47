/*
 * Plain value struct for one spiral particle. It holds timing, motion vectors, spawn point, spiral
 * amplitudes, angle multipliers and frequency, color bands with their durations, and drawing and
 * completion flags.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Spirals
{
    /// <summary>
    /// Data used to draw and filter particles.
    /// </summary>
    public struct SpiralData
    {
        public float BirthTime;
        public float MaxAge;
        public Vector2 OrginalPosition;
        public Vector2 Accelaration;
        public Vector2 Direction;
        public Vector2 Position;


        public Texture2D Texture;
        public float SpawnLocationX;
        public float SpawnLocationY;
        public float Scaling;
        public Color ModColor;
        public float Frequency;
        public float AmplitudeX;
        public float AmplitudeY;
        public float AngleMultiplierX;
        public float AngleMultiplierY;
        public float Speed;
        public bool IsDrawing;
        public bool IsComplete;
        /// <summary>
        /// Arrays are reference types, so copying this struct copies only references, and both
        /// copies share the same band arrays.
        /// </summary>
        public Color[] ColorBands;
        public int[] ColorBandDuration;

        public bool ParticleIsRandom;
    }
}
