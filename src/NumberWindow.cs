/*
 * Creates a numbered field sprite sized so that a row of such windows, separated by spacing and
 * inset by an offset on both sides, fills a reference width. The window holds an integer value
 * plus its text form, and a font scale and location for drawing that text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Spirals
{
    // Number Window represents various fields which can be filled with numbers
    //   Displays the number as scaled text

    class NumberWindow:GameObject
    {
        private float spacing;
        public bool isSelected;

        public float fontScale; 
        public Vector2 fontLocation;
        public int controlValueInt;
        public string controlValueString;

        public NumberWindow(Texture2D loadedTexture, Rectangle referenceRect, int numberOfMe, float loadedSpacing, float offset, int defaultControlValue)
        {
            // initial color is white
            color = Color.White;

            texture = loadedTexture; spacing = loadedSpacing;

            float aspectRatio = ((float)texture.Height / texture.Width);
            // Solves W = n*w + (n-1)*spacing + 2*offset for w, with n at least one; e.g. W 500,
            // offset 10, spacing 20, n 4 gives (20+60-500)/-4 = 105.
            float _rectWidth = ((2.0f * offset) + ((numberOfMe-1) * spacing) - referenceRect.Width) / -numberOfMe;
            float _rectHeight = (_rectWidth * aspectRatio);

            rectangle = new Rectangle(0, 0, (int)_rectWidth, (int)_rectHeight);

            isSelected = false;
            // Computed while the rectangle is still at the origin, so later Y moves do not shift
            // it.
            fontLocation = new Vector2(rectangle.Center.X, rectangle.Center.Y);
            // Text scales by the same factor as the texture to the rectangle width.
            fontScale = (float)rectangle.Width / texture.Width;

            controlValueInt = defaultControlValue;
            controlValueString = String.Format("{0}", controlValueInt);

        }

        /// <summary>
        /// Puts the window's top edge at the vertical center of the given rectangle; MoveUp sets
        /// the same value.
        /// </summary>
        public void DropDown(Rectangle guiObjRect)
        {
            rectangle.Y = guiObjRect.Center.Y;
        }

        public void MoveUp(Rectangle guiObjRect)
        {
            rectangle.Y = guiObjRect.Center.Y;
        }

    }
}
