// Stand-in for XNA 3.1's renderer (Microsoft.Xna.Framework.Graphics): nothing is rasterised.
// SpriteBatch keeps the calls between Begin and End; after End they are the last frame, which
// Game.Run prints and tests read.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum TextureUsage
    {
        None,
    }

    public enum SurfaceFormat
    {
        Color,
    }

    public enum SpriteEffects
    {
        None,
    }

    public struct Color
    {
        public static readonly Color White = new Color(255, 255, 255, 255);
        public static readonly Color Black = new Color(0, 0, 0, 255);
        public static readonly Color Gray = new Color(128, 128, 128, 255);
        public static readonly Color Red = new Color(255, 0, 0, 255);
        public static readonly Color Gold = new Color(255, 215, 0, 255);

        public readonly byte R;
        public readonly byte G;
        public readonly byte B;
        public readonly byte A;

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(Color rgb, byte a)
            : this(rgb.R, rgb.G, rgb.B, a)
        {
        }

        /// <summary>
        /// The alpha is clamped to 0..1 before it is scaled to a byte.
        /// </summary>
        public Color(Color rgb, float a)
            : this(rgb.R, rgb.G, rgb.B, (byte)Math.Round(255 * Math.Max(0.0f, Math.Min(1.0f, a))))
        {
        }

        public override string ToString()
        {
            return "{R:" + R + " G:" + G + " B:" + B + " A:" + A + "}";
        }
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        /// <summary>
        /// The whole viewport, as on Windows.
        /// </summary>
        public Rectangle TitleSafeArea
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + " Width:" + Width + " Height:" + Height + "}";
        }
    }

    public class GraphicsDevice
    {
        Viewport viewport;

        internal GraphicsDevice(int width, int height)
        {
            viewport.Width = width;
            viewport.Height = height;
        }

        public Viewport Viewport
        {
            get { return viewport; }
        }

        /// <summary>
        /// Draws nothing in this stub, whereas XNA fills the render target with the colour.
        /// </summary>
        public void Clear(Color color)
        {
        }
    }

    public class Texture2D
    {
        readonly string name;
        readonly int width;
        readonly int height;

        internal Texture2D(string name, int width, int height)
        {
            this.name = name;
            this.width = width;
            this.height = height;
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : this(null, width, height)
        {
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// The pixel data is ignored in this stub, whereas XNA copies it into the texture.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct
        {
        }

        /// <summary>
        /// The asset name, or WxH for a texture the game made.
        /// </summary>
        public override string ToString()
        {
            return name ?? (width + "x" + height);
        }
    }

    /// <summary>
    /// A fixed width per character and a fixed line height, both from the font's size.
    /// </summary>
    public class SpriteFont
    {
        readonly float characterWidth;
        readonly float lineHeight;

        internal SpriteFont(float size)
        {
            characterWidth = size * 0.6f;
            lineHeight = size * 1.5f;
        }

        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * characterWidth, lines.Length * lineHeight);
        }
    }

    /// <summary>
    /// One call on a SpriteBatch: a texture or a string, where, and the tint.
    /// </summary>
    public class DrawCall
    {
        public Texture2D Texture;
        public string Text;
        public Vector2 Position;
        public Rectangle? Destination;
        public Color Color;

        public override string ToString()
        {
            string what = Text != null ? "\"" + Text + "\"" : "texture " + Texture;
            string where = Destination.HasValue ? Destination.Value.ToString() : Position.ToString();
            return what + " at " + where + " tint " + Color;
        }
    }

    public class SpriteBatch
    {
        static List<DrawCall> lastFrame = new List<DrawCall>();
        List<DrawCall> calls = new List<DrawCall>();

        /// <summary>
        /// The calls between the last Begin and End, in order.
        /// </summary>
        public static List<DrawCall> LastFrame
        {
            get { return lastFrame; }
        }

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        /// <summary>
        /// There is no pairing check here, whereas XNA throws when Begin is called twice, or when
        /// Draw or End comes outside a Begin/End pair.
        /// </summary>
        public void Begin()
        {
            calls = new List<DrawCall>();
        }

        public void End()
        {
            lastFrame = calls;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            calls.Add(new DrawCall { Texture = texture, Position = position, Color = color });
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            calls.Add(new DrawCall { Texture = texture, Destination = destinationRectangle, Color = color });
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, position, color);
        }

        /// <summary>
        /// The source rectangle, rotation, origin, scale, effects and layer depth are all dropped
        /// here, whereas XNA applies them.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Draw(texture, position, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            calls.Add(new DrawCall { Text = text, Position = position, Color = color });
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawString(spriteFont, text, position, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            DrawString(spriteFont, text, position, color);
        }
    }
}
