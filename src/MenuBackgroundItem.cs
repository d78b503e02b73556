/*
 * Animates one drifting, pulsing, fading sprite for a menu background. Each update call moves it
 * by a fixed velocity, swings its scale between about 1 and 3 and its alpha between 0 and 1, and
 * re-randomizes it once it leaves the area set by maxX and maxY. draw renders the texture tinted
 * with the current alpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PokerSquares {
    internal class MenuBackgroundItem {
        Texture2D image;

        static Random random = new Random();

        Vector2 position;
        Vector2 positionDelta;

        float scale;
        float scaleDelta;

        int maxposX;
        int maxposY;

        float rotation;
        float rotationDelta;

        float visible;
        float visibleDelta;

        Color colour;

        public MenuBackgroundItem(Texture2D img, int maxX, int maxY, Color c) {
            this.image = img;

            this.maxposX = maxX;
            this.maxposY = maxY;

            this.colour = c;

            randomize();

            // Overrides the zero alpha set by randomize, so items start at differing points in
            // their fade; items re-randomized later restart from zero.
            visible = (float)random.NextDouble();
        }

        private void randomize() {
            position = new Vector2(random.Next(maxposX), random.Next(maxposY));
            // Velocity per axis runs from -1 to just under 1 pixel per update; scale grows by up
            // to 99/30000 per update, and alpha rises 0.002 per update, so a full fade takes 500
            // updates.
            positionDelta = new Vector2(random.Next(-1000, 1000) / 1000f, random.Next(-1000, 1000) / 1000f);

            rotation = 0;
            rotationDelta = 0;

            scale = 1f;
            scaleDelta = random.Next(0, 100) / 30000.0f;

            visible = 0.0f;
            visibleDelta = 0.002f;
        }

        public void update() {
            position.X += positionDelta.X;
            position.Y += positionDelta.Y;

            rotation += rotationDelta;

            scale += scaleDelta;
            // The delta flips only after a bound is crossed, so scale can overshoot by one step
            // before turning back.
            if (scale > 3.0f || scale < 1.0f) {
                scaleDelta *= -1.0f;
            }

            visible += visibleDelta;
            if (visible > 1.0f) {
                visible = 1.0f;
                visibleDelta *= -1.0f;
            }
            if (visible < 0.0f) {
                visible = 0.0f;
                visibleDelta *= -1.0f;
            }

            //Just make new object when it has moved off screen.
            if ((position.X > maxposX) || 
                (position.X + image.Width * scale < 0) ||
                (position.Y > maxposY) ||
                (position.Y + image.Height * scale < 0)) {
                // The left and top tests add the texture size times scale, so the whole image must
                // be past those edges before it respawns.
                randomize();
            }
        }

        public void draw(SpriteBatch spriteBatch) {
            // Drawn at scale / 3 with a top-left origin, so the on-screen size runs from a third
            // of the texture to about its full size.
            spriteBatch.Draw(
                image, 
                position, 
                null, 
                new Color(colour, visible),
                rotation, 
                new Vector2(0, 0), 
                scale / 3,
                SpriteEffects.None, 
                0);
        }
    }
}
