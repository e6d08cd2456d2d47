/*
 * A sprite centered both horizontally and vertically on the reference rectangle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spirals
{
    class SystemAlert : GameObject
    {

        public SystemAlert(Texture2D loadedTexture, Texture2D referenceTexture, Rectangle referenceRectangle)
            : base(loadedTexture, referenceTexture, referenceRectangle)
        {
            // The base constructor has already bottom-aligned the rectangle. These lines recompute
            // the same size and overwrite the position, so the alert ends up vertically centered.
            this.texture = loadedTexture;
            objectWidth = referenceRectangle.Width * texture.Width / referenceTexture.Width;
            objectHeight = texture.Height * objectWidth / texture.Width;
            xOrigin = referenceRectangle.Center.X - objectWidth / 2;
            yOrigin = referenceRectangle.Center.Y - objectHeight / 2;
            rectangle = new Rectangle(xOrigin, yOrigin, objectWidth, objectHeight);
            alpha = 255;
        }

    }
}
