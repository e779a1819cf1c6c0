/*
 * Draws a full-screen black overlay whose alpha fades over a set number of frames, and writes the
 * next scene to Global.nextSceneID when a fade that names one finishes. SetFade starts a fade,
 * Update steps it once per frame, and IsMove reports whether one is still running, which scenes
 * check before taking input. With a DrawOrder of 1000 it draws after components with a lower
 * order, and it also draws letterbox bars and the loading and saving messages.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    public class Transition : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        Texture2D mBgTex;
        Color mColor;
        bool mMove;
        float mAlpha;
        float mTargetAlpha;
        float mStepAlpha;
        SceneID mNextSceneID;

        // レターボックス
        bool mLetterBox;
        Rectangle mLetterBoxTop;
        Rectangle mLetterBoxBottom;

        public Transition(Game game)
            : base(game)
        {
            this.DrawOrder = 1000;
            this.mMove = false;
            this.mAlpha = 0.0f;
            this.mColor = new Color(0, 0, 0, 0);
            this.mNextSceneID = SceneID.NONE;

            // Reads the display mode here, so the graphics device must already exist when this
            // component is constructed.
            var _ScreenWidth = game.GraphicsDevice.DisplayMode.Width;
            var _ScreenHeight = game.GraphicsDevice.DisplayMode.Height;

            // Scales the 1920-wide view to the display width, and the vertical offset is then half
            // the leftover height. For 1920x1200 the scale is 1 and the offset is
            // (1200-1080)/2=60, so letterbox bars are used. For 1280x720 the scale is 2/3 and the
            // offset is 0, so they are not.
            var _Scale = (float)_ScreenWidth / 1920;

            Vector2 _Offset = new Vector2(
                (1920 * _Scale - _ScreenWidth) / -2f,
                (1080 * _Scale - _ScreenHeight) / -2f
            );
            if(_Offset.Y > 1.0f)
            {
                this.mLetterBox = true;
                // Each bar is 640 high and lies just outside the 1080-tall view, one above y=0 and
                // one below y=1080. Both are drawn through Global.mDispMatrix, like the overlay.
                this.mLetterBoxTop = new Rectangle(0, -640, 1920, 640);
                this.mLetterBoxBottom = new Rectangle(0, 1080, 1920, 640);
            }
        }
        public override void Initialize()
        {
            base.Initialize();
        }
        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(this.GraphicsDevice);
            this.mBgTex = base.Game.Content.Load<Texture2D>("Image/GAME_PARTS/blank");
            base.LoadContent();
        }
        public override void Update(GameTime gameTime)
        {
            if (this.mMove == true)
            {
                this.mAlpha += this.mStepAlpha;
                // The stop test depends on the fade direction, so overshooting in either direction
                // snaps to the target. A step of 0 (target equals current alpha) ends at once.
                if (
                    ((this.mStepAlpha < 0.0f) && (this.mAlpha <= this.mTargetAlpha)) ||
                    ((this.mStepAlpha >= 0.0f) && (this.mAlpha >= this.mTargetAlpha))
                )
                {
                    this.mAlpha = this.mTargetAlpha;
                    if (this.mNextSceneID != SceneID.NONE)
                    {
                        Global.nextSceneID = this.mNextSceneID;
                    }
                    this.mMove = false;
                }
                // Only the alpha byte changes, and RGB stays 0 from the constructor, so the
                // overlay is always black. An alpha of 0.5 gives 127.
                this.mColor.A = (byte)(255f * this.mAlpha);
            }
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix);
            this.spriteBatch.Draw(this.mBgTex, Global.VIEW_AREA, this.mColor);
            if (this.mLetterBox != false)
            {
                this.spriteBatch.Draw(this.mBgTex, this.mLetterBoxTop, Color.Black);
                this.spriteBatch.Draw(this.mBgTex, this.mLetterBoxBottom, Color.Black);
            }
            if (StorageManager.IsLoading == true)
            {
                string _LoadMsg = "Now Loading...";
                var _LoadMsgSize = Global.mFont.MeasureString(_LoadMsg);
                // Right-aligned to the safe area's top-right corner by subtracting the measured
                // text width.
                this.spriteBatch.DrawString(Global.mFont, _LoadMsg, new Vector2(Global.SAFE_AREA.Right - _LoadMsgSize.X, Global.SAFE_AREA.Top), Color.White);
            }
            if (StorageManager.IsSaving == true)
            {
                string _SaveMsg = "Now Saving...";
                var _SaveMsgSize = Global.mFont.MeasureString(_SaveMsg);
                this.spriteBatch.DrawString(Global.mFont, _SaveMsg, new Vector2(Global.SAFE_AREA.Right - _SaveMsgSize.X, Global.SAFE_AREA.Top), Color.White);
            }
            this.spriteBatch.End();
            base.Draw(gameTime);
        }
        /// <summary>
        /// フェイド開始
        /// </summary>
        /// <param name="_Alpha">目標α値</param>
        /// <param name="_Time">フェイドにかけるフレーム数</param>
        public void SetFade(float _Alpha, int _Time)
        {
            // Passes SceneID.NONE, so the fade ends without changing scene.
            SetFade(_Alpha, _Time, SceneID.NONE);
        }
        /// <summary>
        /// フェイド開始
        /// </summary>
        /// <param name="_Alpha">目標α値</param>
        /// <param name="_Time">フェイドにかけるフレーム数</param>
        /// <param name="_NextSceneID">次シーン</param>
        public void SetFade(float _Alpha, int _Time, SceneID _NextSceneID)
        {
            // A frame count of zero applies the alpha at once and publishes the next scene
            // immediately, without waiting for Update.
            if (_Time == 0)
            {
                this.mMove = false;
                this.mNextSceneID = _NextSceneID;
                this.mAlpha = _Alpha;
                this.mColor.A = (byte)(255f * this.mAlpha);
                if (this.mNextSceneID != SceneID.NONE)
                {
                    Global.nextSceneID = this.mNextSceneID;
                }
            }
            else
            {
                this.mNextSceneID = _NextSceneID;
                this.mTargetAlpha = _Alpha;
                // The step is the remaining distance divided by the frame count. Going from alpha
                // 0 to 1 over 30 frames gives 1/30, so the fade ends after about 30 Updates and
                // the final value is snapped to the target.
                this.mStepAlpha = (this.mTargetAlpha - this.mAlpha) / _Time;
                this.mMove = true;
            }
        }
        public bool IsMove
        {
            get
            {
                return this.mMove;
            }
        }
    }
}
