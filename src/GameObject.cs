/*
 * Holds a sprite's texture and screen rectangle, sized against a reference texture and rectangle
 * so it keeps the same scale. Each constructor computes a width from that ratio and a height from
 * the texture's aspect, then anchors the rectangle. Later calls change rectangle and alpha in
 * place: the Bottom slide methods step 15 pixels per call and report arrival through ref flags,
 * and the pulse methods swing alpha between two bounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Spirals
{
    class GameObject
    {
        public Rectangle rectangle;
        public Texture2D texture;
        public GameObject parent;

        public int objectWidth, objectHeight;
        /// <summary>
        /// Starting position set by the constructor; rectangle holds the current position, and
        /// BottomMoveUp slides back to yOrigin.
        /// </summary>
        public int xOrigin, yOrigin;
        public int textureIndex;
        public byte alpha;
        public Color color = Color.White;
        /// <summary>
        /// Pulse direction: true while alpha falls from its high bound, false while it rises.
        /// </summary>
        bool reachedHiAlpha = true;
        public int frameCounter;

        public GameObject()
        {

        }
        /// <summary>
        /// Centered wide
        /// </summary>
        public GameObject(Texture2D loadedTexture, Texture2D referenceTexture, Rectangle referenceRectangle)
        {
            this.texture = loadedTexture;
            // Integer math, left to right: reference width 1280, texture width 400 and reference
            // texture width 1600 give 1280*400/1600 = 320; a texture 200 high then gets
            // 200*320/400 = 160.
            objectWidth = referenceRectangle.Width * texture.Width / referenceTexture.Width;
            objectHeight = texture.Height * objectWidth / texture.Width;
            xOrigin = referenceRectangle.Center.X - objectWidth / 2;
            // Centered horizontally, with the bottom edge on the reference rectangle's bottom.
            yOrigin = referenceRectangle.Bottom - objectHeight;
            rectangle = new Rectangle(xOrigin, yOrigin, objectWidth, objectHeight);
            alpha = 255;
        }

        public GameObject(Texture2D loadedTexture, Texture2D referenceTexture, Rectangle referenceRectangle, bool IsBottom)
        {
            this.texture = loadedTexture;
            objectWidth = referenceRectangle.Width * texture.Width / referenceTexture.Width;
            objectHeight = texture.Height * objectWidth / texture.Width;
            if (IsBottom)
            {
                xOrigin = referenceRectangle.Center.X - objectWidth / 2;
                yOrigin = referenceRectangle.Bottom - objectHeight;
            }
            else
            {
                xOrigin = referenceRectangle.Center.X - objectWidth / 2;
                yOrigin = referenceRectangle.Top;
            }
            rectangle = new Rectangle(xOrigin, yOrigin, objectWidth, objectHeight);
            alpha = 255;
        }
        /// <summary>
        /// Centered wide, scaled down by %
        /// </summary>
        public GameObject(Texture2D loadedTexture, Texture2D referenceTexture, Rectangle referenceRectangle, int scale)
        {
            this.texture = loadedTexture;
            // Scale is a percentage applied after the division, so 320 at scale 50 becomes 160.
            objectWidth = referenceRectangle.Width * texture.Width / referenceTexture.Width * scale / 100;
            objectHeight = texture.Height * objectWidth / texture.Width;
            xOrigin = referenceRectangle.Center.X - objectWidth / 2;
            // The top is 1.875 heights above the reference bottom, so the bottom edge sits 0.875
            // heights above it; alpha is not assigned and starts at 0.
            yOrigin = (int)(referenceRectangle.Bottom - objectHeight * 1.875f);
            rectangle = new Rectangle(xOrigin, yOrigin, objectWidth, objectHeight);
        }
        public GameObject(Texture2D loadedTexture, GameObject parentObject, int xParentPosition, int yParentPosition)
        {
            parent = parentObject;
            this.texture = loadedTexture;
            // Uses the parent's drawn-width-to-texture ratio, so the child draws at the parent's
            // scale; the given position is used as an absolute coordinate.
            objectWidth = parent.rectangle.Width * texture.Width / parent.texture.Width;
            objectHeight = texture.Height * objectWidth / texture.Width;
            xOrigin = xParentPosition;
            yOrigin = yParentPosition;
            rectangle = new Rectangle(xOrigin, yOrigin, objectWidth, objectHeight);
        }
        public void Pulse()
        {


            if (reachedHiAlpha)
            {
                alpha -= 5;
                // The exact test works because 255 down to 55 is 40 steps of 5.
                if (alpha == 55)
                {
                    reachedHiAlpha = false;
                }
            }
            else if (reachedHiAlpha == false)
            {
                alpha += 5;
                if (alpha == 255)
                {
                    reachedHiAlpha = true;
                }
            }
        }
        public void PulseFast() 
        {


            if (reachedHiAlpha)
            {
                // 255 is 15 steps of 17, so alpha lands exactly on 0 and on 255.
                alpha -= 17;
                if (alpha == 0)
                {
                    reachedHiAlpha = false;
                }
            }
            else if (reachedHiAlpha == false)
            {
                alpha += 17;
                if (alpha == 255)
                {
                    reachedHiAlpha = true;
                }
            }
        }

        public void BottomDropDown(ref bool GUIisUp, ref bool GUIdismissed)
        {
            // Once Y reaches 720, every further call sets the flags again.
            if (rectangle.Y < 720)
            {
                rectangle.Y += 15;
            }
            else
            {
                GUIisUp = false;
                GUIdismissed = true;
            }
        }

        public void BottomMoveUp(ref bool GUIisUp, ref bool GUIdismissed)
        {
            // If the distance is not a multiple of 15, the last step can go up to 14 pixels past
            // yOrigin.
            if (rectangle.Y > yOrigin)
            {
                rectangle.Y -= 15;
            }
            else
            {
                GUIisUp = true;
                GUIdismissed = false;
            }
        }

        public void TopDropDown()
        {
            rectangle.Y += 15;
        }

        public void TopMoveUp()
        {
            rectangle.Y -= 15;

        }
    }
}
