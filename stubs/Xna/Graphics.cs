// Stand-in for the XNA Framework 3.1 host: the renderer. Nothing is rasterized: SpriteBatch records
// the strings and texture names that each frame draws for the frame line, and the render and
// sampler states keep what is set.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        public Color(byte r, byte g, byte b, byte a) : this() { R = r; G = g; B = b; A = a; }
        public Color(Color rgb, byte a) : this(rgb.R, rgb.G, rgb.B, a) { }
        public Color(Color rgb, float a) : this(rgb.R, rgb.G, rgb.B, (byte)(MathHelper.Clamp(a, 0f, 1f) * 255f)) { }

        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color Lime { get { return new Color(0, 255, 0, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
        public static Color Blue { get { return new Color(0, 0, 255, 255); } }
        public static Color Magenta { get { return new Color(255, 0, 255, 255); } }
        public static Color Aqua { get { return new Color(0, 255, 255, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0, 255); } }
    }

    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SaveStateMode { None }
    public enum SpriteEffects { None }
    public enum Blend { Zero, One, SourceColor, SourceAlpha, InverseSourceAlpha }
    public enum BlendFunction { Add }
    public enum CompareFunction { Greater }
    public enum TextureAddressMode { Mirror }

    public class DisplayMode
    {
        /// <summary>
        /// Always 1920 by 1080 in this stub; XNA reports the adapter's current display mode.
        /// </summary>
        public int Width { get { return 1920; } }
        public int Height { get { return 1080; } }
    }

    public class RenderState
    {
        public BlendFunction AlphaBlendOperation { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public CompareFunction AlphaFunction { get; set; }
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
    }

    public class SamplerStateCollection
    {
        private readonly SamplerState[] mStates = { new SamplerState(), new SamplerState(), new SamplerState(), new SamplerState() };

        public SamplerState this[int index] { get { return mStates[index]; } }
    }

    public class GraphicsDevice
    {
        public GraphicsDevice()
        {
            DisplayMode = new DisplayMode();
            RenderState = new RenderState();
            SamplerStates = new SamplerStateCollection();
        }

        public DisplayMode DisplayMode { get; private set; }
        public RenderState RenderState { get; private set; }
        public SamplerStateCollection SamplerStates { get; private set; }
    }

    public class Texture2D
    {
        /// <summary>
        /// Reads the size from the PNG header (width and height, big-endian, at bytes 16 and 20).
        /// </summary>
        internal Texture2D(string name, string path)
        {
            Name = name;
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(path))
            {
                stream.ReadExactly(header, 0, header.Length);
            }
            Width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            Height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
        }

        public string Name { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    /// <summary>
    /// Measures text from the font description's Size (in points, 96 pixels an inch) and Spacing:
    /// every character is half a line wide, plus the spacing.
    /// </summary>
    public class SpriteFont
    {
        internal SpriteFont(string path)
        {
            XDocument description = XDocument.Load(path);
            float size = float.Parse(description.Descendants("Size").First().Value, System.Globalization.CultureInfo.InvariantCulture);
            Spacing = float.Parse(description.Descendants("Spacing").First().Value, System.Globalization.CultureInfo.InvariantCulture);
            LineSpacing = (int)Math.Ceiling(size * 96f / 72f);
        }

        public int LineSpacing { get; private set; }
        public float Spacing { get; private set; }

        /// <summary>
        /// Any character is measured here; XNA sums each glyph's width and kerning and throws
        /// ArgumentException for a character the font lacks when it has no DefaultCharacter.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            int longest = lines.Max(line => line.Length);
            float width = longest == 0 ? 0f : longest * (LineSpacing / 2f) + (longest - 1) * Spacing;
            return new Vector2(width, lines.Length * LineSpacing);
        }
    }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        /// <summary>
        /// Nothing is tracked here; XNA's SpriteBatch throws InvalidOperationException on a second
        /// Begin before End, on End without Begin and on Draw outside Begin and End, and applies
        /// the blend mode and matrix.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix) { }
        public void End() { }

        /// <summary>
        /// A null texture fails here as a NullReferenceException, where XNA throws
        /// ArgumentNullException.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Color color) { Host.DrawImage(texture.Name); }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { Host.DrawImage(texture.Name); }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color) { Host.DrawImage(texture.Name); }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Host.DrawImage(texture.Name);
        }

        /// <summary>
        /// Font, position and color are ignored; XNA renders the glyphs and throws
        /// ArgumentException for characters missing from the font.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) { Host.DrawText(text); }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Host.DrawText(text);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Host.DrawText(text);
        }
    }
}
