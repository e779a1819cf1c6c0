// Stand-in for the XNA Framework 3.1 host: the game life cycle (Game, components, services,
// GameTime, GraphicsDeviceManager). Run() initializes, then loops frames: this frame's pad input,
// Update, Draw, present.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four,
    }

    /// <summary>
    /// Holds no times in this stub, unlike XNA, whose GameTime gives elapsed and total game and
    /// real time and IsRunningSlowly.
    /// </summary>
    public class GameTime
    {
    }

    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> mServices = new Dictionary<Type, object>();

        public void AddService(Type type, object provider) { mServices.Add(type, provider); }

        public object GetService(Type type)
        {
            object provider;
            return mServices.TryGetValue(type, out provider) ? provider : null;
        }
    }

    /// <summary>
    /// Only Add and Remove exist here; XNA's collection is a Collection&lt;IGameComponent&gt; that
    /// also raises ComponentAdded and ComponentRemoved events.
    /// </summary>
    public class GameComponentCollection
    {
        private readonly Game mGame;
        internal readonly List<GameComponent> mItems = new List<GameComponent>();

        internal GameComponentCollection(Game game) { mGame = game; }

        /// <summary>
        /// A component added once the game has started is initialized at once.
        /// </summary>
        public void Add(GameComponent component)
        {
            mItems.Add(component);
            mGame.ComponentAdded(component);
        }

        public bool Remove(GameComponent component) { return mItems.Remove(component); }
    }

    public class GameComponent : IDisposable
    {
        public GameComponent(Game game) { Game = game; Enabled = true; }

        public Game Game { get; private set; }
        public bool Enabled { get; set; }
        public int UpdateOrder { get; set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing a component takes it out of Game.Components.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Game != null)
            {
                Game.Components.Remove(this);
            }
        }
    }

    public class DrawableGameComponent : GameComponent
    {
        private bool mContentLoaded;

        public DrawableGameComponent(Game game) : base(game) { Visible = true; }

        public bool Visible { get; set; }
        public int DrawOrder { get; set; }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public override void Initialize()
        {
            base.Initialize();
            if (!mContentLoaded && GraphicsDevice != null)
            {
                mContentLoaded = true;
                LoadContent();
            }
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        public virtual void Draw(GameTime gameTime) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mContentLoaded)
            {
                mContentLoaded = false;
                UnloadContent();
            }
            base.Dispose(disposing);
        }
    }

    public class GraphicsDeviceManager
    {
        private readonly Game mGame;

        /// <summary>
        /// Adds no services in this stub; XNA's GraphicsDeviceManager registers itself in
        /// game.Services as IGraphicsDeviceManager and IGraphicsDeviceService.
        /// </summary>
        public GraphicsDeviceManager(Game game)
        {
            mGame = game;
            game.mGraphicsDeviceManager = this;
        }

        internal void CreateDevice()
        {
            mGame.GraphicsDevice = new GraphicsDevice();
        }
    }

    public class Game : IDisposable
    {
        internal GraphicsDeviceManager mGraphicsDeviceManager;
        private readonly List<GameComponent> mNotYetInitialized = new List<GameComponent>();
        private bool mInRun;
        private bool mExit;
        private readonly GameTime mGameTime = new GameTime();

        public Game()
        {
            Components = new GameComponentCollection(this);
            Services = new GameServiceContainer();
            Content = new ContentManager(Services);
        }

        public GameComponentCollection Components { get; private set; }
        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get; internal set; }

        internal void ComponentAdded(GameComponent component)
        {
            if (mInRun)
            {
                component.Initialize();
            }
            else
            {
                mNotYetInitialized.Add(component);
            }
        }

        /// <summary>
        /// Runs frames until Exit() is called or the pad script ends.
        /// </summary>
        public void Run()
        {
            if (mGraphicsDeviceManager != null)
            {
                mGraphicsDeviceManager.CreateDevice();
            }
            Host.Begin();
            // This stub's Game has no BeginRun or EndRun, which XNA's Run calls around its loop.
            Initialize();
            mInRun = true;
            // No fixed time step is kept by this loop: it runs one Update and one Draw for each
            // frame of the pad script, whereas XNA by default targets 60 updates a second and may
            // run several Updates for one Draw when it falls behind.
            while (!mExit && Host.NextFrame())
            {
                Update(mGameTime);
                Draw(mGameTime);
                Host.Present();
            }
            UnloadContent();
            mInRun = false;
        }

        public void Exit() { mExit = true; }

        protected virtual void Initialize()
        {
            while (mNotYetInitialized.Count != 0)
            {
                GameComponent component = mNotYetInitialized[0];
                mNotYetInitialized.RemoveAt(0);
                component.Initialize();
            }
            if (GraphicsDevice != null)
            {
                LoadContent();
            }
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        /// <summary>
        /// Updates the components present at the start of the call, by UpdateOrder.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components.mItems.OrderBy(c => c.UpdateOrder).ToList())
            {
                if (component.Enabled)
                {
                    component.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Draws the drawable components by DrawOrder.
        /// </summary>
        protected virtual void Draw(GameTime gameTime)
        {
            foreach (DrawableGameComponent component in Components.mItems.OfType<DrawableGameComponent>().OrderBy(c => c.DrawOrder).ToList())
            {
                if (component.Visible)
                {
                    component.Draw(gameTime);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (GameComponent component in Components.mItems.ToList())
                {
                    component.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// The console's hardware threads: pinning a thread does nothing here.
    /// </summary>
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
