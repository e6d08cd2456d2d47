/*
 * Builds an indicator sprite whose size comes from a reference texture and rectangle. It is
 * centered horizontally over that rectangle and sits on its bottom edge, starting deactivated and
 * fully opaque.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Spirals
{
    class ModeIndicator:GameObject
    {
        public bool IsActivated;

        public ModeIndicator(Texture2D loadedTexture, Texture2D referenceTexture, Rectangle referenceRectangle)
            :base(loadedTexture, referenceTexture, referenceRectangle)
        {
            texture = loadedTexture;

            // Scales width by the same ratio as the reference texture to its rectangle,
            // multiplying before dividing so integer math keeps precision; e.g. rect 200, texture
            // 50, reference 100 gives 100.
            objectWidth = referenceRectangle.Width * texture.Width / referenceTexture.Width;
            objectHeight = texture.Height * objectWidth / texture.Width;
            xOrigin = referenceRectangle.Center.X - objectWidth/2;
            yOrigin = referenceRectangle.Bottom - objectHeight;

            rectangle = new Rectangle(xOrigin, yOrigin,
                objectWidth, objectHeight);

            IsActivated = false;
            alpha = 255;
        }
    }
}
