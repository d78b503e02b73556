/*
 * Animates and draws one menu blade, a sprite that slides left while selected, retracts left by
 * its own width and back, or glides to a fixed title position and back. Callers pick a motion with
 * retract, returnFromRetract, moveToTitle or moveBackFromTitle, then call update once per frame to
 * advance it and draw to render it. isRetracted, isNormal and isAtTitle report when a motion has
 * finished. A blade with a label draws it right-aligned against a fixed column, then either an
 * image or the text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace PokerSquares
{
    class MenuOptionBlade
    {
        // Constants

        static int delta_select = 10;
        /// <summary>
        /// Pixels moved per frame while retracting or returning. retract_distance counts down by
        /// this step, so for a 100-wide image it goes 70, 40, 10, -20: four frames and 120 pixels
        /// of movement.
        /// </summary>
        static int delta_retract = 30;
        /// <summary>
        /// Starting x of the text. text_offset moves with the blade during retraction so the text
        /// travels with it.
        /// </summary>
        static int TEXT_X = 250;

        Vector2 currentPos; // current position of blade.
        Vector2 unselectedPos; // position of blade when not selected.
        Vector2 titlePos; // position of blade when it it the large title at top of screen.
        float delta_title_x = 15; // amount to move in x direction each frame when moving to/from titlePos.
        float delta_title_y = 15; // amount to move in y direction each frame when moving to/from titlePos.

        bool selected; // Whether this MenuOption is currently selected

        string label; // Label drawn near right edge of blade, e.g. for Play Game options, draw "PLAYER 1/PLAYER 2".
        string text;  // Text drawn on the blade.
        Texture2D image; // Optional image drawn next to the text 

        Texture2D blade_image; // Image of blade
        bool applicable; // True if the menu option is applicable, else draw greyed out.

        BladeState state; // State of blade.

        int text_offset; // How far to the left the text is drawn.
        int retract_distance; // distance remaining to move in x direction to retract or return.

        public MenuOptionBlade(Vector2 pos, String l, String t, Texture2D img, bool retracted)
        {
            state = BladeState.Normal;
            unselectedPos = pos;
            currentPos = new Vector2(pos.X, pos.Y);
            titlePos = new Vector2(46, 203); // Hard code this one value, as from then on, 
                                             // relative texts get drawn moving around it.
            delta_title_x = (titlePos.X - currentPos.X) / 20; // Move 1/20 of the distance each frame
            // Measured as current Y minus title Y, so a blade below the title gets a positive step
            // that update subtracts. For example, from y 403 the step is (403 - 203) / 20 = 10.
            delta_title_y = (currentPos.Y - titlePos.Y) / 20;
            text_offset = TEXT_X;
            selected = false;
            applicable = true;

            if (l == null)
            {
                label = null;
            } else
            {
                // The two trailing spaces are part of the label, so they count when draw measures
                // it for right alignment.
                label = l + "  ";
            }
            text = t;
            blade_image = img;

            // A blade built retracted is shifted by the same steps update would take, so a later
            // returnFromRetract brings it back exactly to pos.
            if (retracted)
            {
                retract_distance = blade_image.Width;
                while (retract_distance > 0)
                {
                    currentPos.X -= delta_retract;
                    text_offset -= delta_retract;
                    retract_distance -= delta_retract;
                }
                state = BladeState.Retracted;
            }
        }

        public void setText(String s)
        {
            text = s;
        }
        public void setImage(Texture2D img)
        {
            image = img;
        }

        public void setApplicable(bool app)
        {
            applicable = app;
        }

        public void select()
        {
            selected = true;
        }

        public void deselect()
        {
            selected = false;
        }

        public bool isSelected()
        {
            return selected;
        }

        public void retract()
        {
            state = BladeState.Retracting;
            // The count is reset to the full width, measured from wherever the blade is now.
            retract_distance = blade_image.Width;
        }
        public void returnFromRetract()
        {
            state = BladeState.Returning;
            retract_distance = blade_image.Width;
        }

        public void moveToTitle()
        {
            state = BladeState.MovingToTitle;
        }

        public void moveBackFromTitle()
        {
            state = BladeState.MovingFromTitle;
        }

        public bool isRetracted()
        {
            return state == BladeState.Retracted;
        }

        public bool isNormal()
        {
            return state == BladeState.Normal;
        }

        public bool isAtTitle()
        {
            return state == BladeState.AtTitle;
        }

        public void update() 
        {
            switch (state)
            {
                case BladeState.Normal:
                    // A selected blade steps left until it sits 50 pixels left of its resting x.
                    // With steps of 10 it lands exactly on that offset. A deselected blade steps
                    // back right to rest.
                    if (selected && currentPos.X > unselectedPos.X - 50)
                    {
                        currentPos.X -= delta_select;
                    }
                    else if (!selected && currentPos.X < unselectedPos.X)
                    {
                        currentPos.X += delta_select;
                    }
                    break;
                case BladeState.Retracting:
                    currentPos.X -= delta_retract;
                    text_offset -= delta_retract;
                    retract_distance -= delta_retract;
                    if (retract_distance <= 0)
                    {
                        state = BladeState.Retracted;
                    }
                    break;
                case BladeState.Returning:
                    currentPos.X += delta_retract;
                    text_offset += delta_retract;
                    retract_distance -= delta_retract;
                    if (retract_distance <= 0)
                    {
                        state = BladeState.Normal;
                    }
                    break;
                case BladeState.MovingToTitle:
                    currentPos.X += delta_title_x;
                    currentPos.Y -= delta_title_y;
                    // Only Y is tested and clamped. A blade already level with or above titlePos.Y
                    // reaches AtTitle after one update.
                    if (currentPos.Y <= titlePos.Y)
                    {
                        currentPos.Y = titlePos.Y;
                        state = BladeState.AtTitle;
                    }
                    break;
                case BladeState.MovingFromTitle:
                    currentPos.X -= delta_title_x;
                    currentPos.Y += delta_title_y;
                    // Only Y is tested and clamped on arrival; X is not reset.
                    if (currentPos.Y >= unselectedPos.Y)
                    {
                        currentPos.Y = unselectedPos.Y;
                        state = BladeState.Normal;
                    }
                    break;
                case BladeState.Retracted:
                    break;
                case BladeState.AtTitle:
                    break;
                // Reached only if state holds a value outside the declared members.
                default: throw new Exception("Unknown BladeState " + state);
            }
        }

        public void draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            // 255 draws at full opacity.
            draw(spriteBatch, spriteFont, 255);
        }
        public void draw(SpriteBatch spriteBatch, SpriteFont spriteFont, byte fade)
        {
            // fade is used as the alpha of every colour below, so one value fades the whole blade.
            Color white = new Color(Color.White, fade);
            Color black = new Color(Color.Black, fade);
            Color grey = new Color(187, 187, 187, fade);

            // A selected blade is tinted full white; the others get the light grey tint.
            if (selected)
            {
                grey = white;
            }
            spriteBatch.Draw(blade_image, currentPos, grey);

            // Without a label, only the blade and the text are drawn. The text starts at
            // text_offset and is greyed when not applicable.
            if (label == null)
            {
                Color c = white;
                if (!applicable)
                {
                    c = new Color(Color.Gray, fade);
                }

                // The -6 places the text slightly above the blade's top edge.
                spriteBatch.DrawString(spriteFont, text, new Vector2(text_offset, currentPos.Y - 6), 
                    c);
                return;
            }

            // Labelled blades share a column 150 pixels right of text_offset. The label ends at
            // it, and the image or text starts at it.
            int label_text_offset = text_offset + 150;
            Vector2 measuredString = spriteFont.MeasureString(label);
            // The label is drawn in black and right-aligned by subtracting its measured width.
            spriteBatch.DrawString(spriteFont, label, new Vector2(label_text_offset - measuredString.X,
                currentPos.Y - 6), black);

            // An image set through setImage replaces the text. It is stretched into a 46 by 30
            // box, 4 pixels below the blade top.
            if (image != null)
            {
                spriteBatch.Draw(image, new Rectangle(label_text_offset, (int)currentPos.Y + 4, 46, 30),
                    white);
            }
            else
            {
                Color c = white;
                if (!applicable)
                {
                    c = new Color(Color.Gray, fade);
                }
                spriteBatch.DrawString(spriteFont, text, new Vector2(label_text_offset, currentPos.Y - 6),
                    c);
            }
        }
    }
}
