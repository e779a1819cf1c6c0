/*
 * Holds the game's shared state as static fields: the display matrix that sprite batches begin
 * with, the scene IDs that Transition and the scenes pass between them, loaded textures, the
 * current mode and rule, the recorded input of a game in mGameParam, and fixed screen layout in a
 * 1920x1080 coordinate space.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace JewelryMaster
{
    static class Global
    {
        public static float mDispScale;
        public static Vector3 mDispOffset;
        public static Matrix mDispMatrix;

        // 遷移管理
        public static AudioManager audioManager;
        public static SceneID preSceneID;
        public static SceneID currentSceneID;
        public static SceneID nextSceneID;
        public static GameState mState;
        public static GameState mPauseState;

        public static Transition mTransition;
        public static FontSys mFontSys;

        public static SpriteFont mFont;

        // 画像
        public static Texture2D mBlankTex;
        public static Texture2D mPauseTex;
        public static Texture2D mWallTex;
        public static Texture2D mInfoTex;
        public static Texture2D mFontTex;
        public static Texture2D mPartsTex;
        public static Texture2D mExplodeTex;
        public static Texture2D mStoneDelTex;
        public static Texture2D[] mJewelTex = new Texture2D[8];

        public static GameMenu mMenu;

        public static GameRule mRule = GameRule.SP3;
        public static GameMode mMode;
        public static int mStateTime;
        // ゲームの開始からの経過フレーム数
        public static int mGameTime;

        // グローバル設定
        public static readonly Rectangle VIEW_AREA = new Rectangle(0, 0, 1920, 1080);
        /// <summary>
        /// Inset by 144 on the left and right and by 108 on the top and bottom. This gives a
        /// 1632x864 area starting at (144,108), and the manual page, its arrow buttons and the
        /// loading text are all placed against it.
        /// </summary>
        public static readonly Rectangle SAFE_AREA = new Rectangle(144, 108, 1920 - 144 * 2, 1080 - 108 * 2);
        public static readonly Vector2 DRAW_STAGE_POS = new Vector2(876, 108);
        /// <summary>
        /// Both this and DRAW_FIELD_POS are derived from DRAW_STAGE_POS, so moving the stage moves
        /// them too: the next preview sits at (1028,92) and the field at (868,140).
        /// </summary>
        public static readonly Vector2 DRAW_NEXT_POS = Global.DRAW_STAGE_POS + new Vector2(152, -16);
        public static readonly Vector2 DRAW_FIELD_POS = Global.DRAW_STAGE_POS + new Vector2(-8, 32);
        public static GameParameter mGameParam;
        public static int mRecordIdx;

        public static readonly int DRAW_PARTS_SIZE = 40;
        public static readonly Vector2 DRAW_PARAM_POS = new Vector2(1488 - 144, 192);

        public static readonly int DRAW_BUTTON_SIZE = 88;

        // 次の生成ブロック
        public static Block mNextBlock;
        // 操作中ブロック
        public static Block mCtrlBlock;
        // メインフィールド
        public static Field mField;
        public static Explode mExplode;

        public static Random mRand = new Random();
        public static DebugMsg mDebugMsg = new DebugMsg();

        public static SignedInGamer mGamer;

        /// <summary>
        /// Chooses whether SceneManual loads its manual pages from the jp or the en folder.
        /// </summary>
        public static bool mJapanese;

    }
}
