using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    /// <summary>
    /// The font of the story's messages and the debug text, drawn with a sprite font into the
    /// sprite batch last set.
    /// </summary>
    public class FontSys
    {
        public struct FontInfo
        {
            public int Height;
        }

        public FontInfo FONT_INFO;

        private SpriteFont mFont;
        private SpriteBatch mSpriteBatch;

        public FontSys(SpriteFont _Font)
        {
            this.mFont = _Font;
            this.FONT_INFO.Height = _Font.LineSpacing;
        }

        public void SetSpriteBatch(SpriteBatch _SpriteBatch)
        {
            this.mSpriteBatch = _SpriteBatch;
        }

        public void DrawString(string _Text, Vector2 _Pos, Color _Color)
        {
            this.DrawString(_Text, _Pos, _Color, Vector2.One);
        }

        public void DrawString(string _Text, Vector2 _Pos, Color _Color, Vector2 _Scale)
        {
            this.mSpriteBatch.DrawString(this.mFont, _Text, _Pos, _Color, 0f, Vector2.Zero, _Scale, SpriteEffects.None, 0f);
        }
    }
}
