// Device stand-in for an Xbox controller, which can't be plugged into these machines. It attaches
// one SDL virtual game controller inside the process (MonoGame then reports it as PlayerIndex.One,
// a connected GamePad) and each frame copies the keyboard onto it: Enter = Start, Escape = Back,
// keys A B X Y = those buttons, arrow keys = left stick at full deflection. Tests hold its buttons
// and stick with Set. A value set in one frame is read by GamePad.GetState in the next.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Spirals
{
    public class VirtualController : GameComponent
    {
        const string Sdl = "libSDL2-2.0.so.0";

        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        // SDL's button order of a game controller: A, B, X, Y, Back, Guide, Start.
        static readonly Buttons[] sdlButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start };

        IntPtr joystick;
        Buttons heldButtons;
        Vector2 heldStick;

        public VirtualController(Game game) : base(game) { }

        public override void Initialize()
        {
            // Type 1 is SDL_JOYSTICK_TYPE_GAMECONTROLLER: 6 axes, 15 buttons, no hats.
            joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
            base.Initialize();
        }

        /// <summary>Holds these buttons and this left stick (X right, Y up) until the next Set.</summary>
        public void Set(Buttons buttons, Vector2 leftStick)
        {
            heldButtons = buttons;
            heldStick = leftStick;
            Apply(buttons, leftStick);
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            Buttons buttons = heldButtons;
            if (keys.IsKeyDown(Keys.Enter)) buttons |= Buttons.Start;
            if (keys.IsKeyDown(Keys.Escape)) buttons |= Buttons.Back;
            if (keys.IsKeyDown(Keys.A)) buttons |= Buttons.A;
            if (keys.IsKeyDown(Keys.B)) buttons |= Buttons.B;
            if (keys.IsKeyDown(Keys.X)) buttons |= Buttons.X;
            if (keys.IsKeyDown(Keys.Y)) buttons |= Buttons.Y;

            Vector2 stick = heldStick;
            if (keys.IsKeyDown(Keys.Left)) stick.X = -1;
            if (keys.IsKeyDown(Keys.Right)) stick.X = 1;
            if (keys.IsKeyDown(Keys.Up)) stick.Y = 1;
            if (keys.IsKeyDown(Keys.Down)) stick.Y = -1;

            Apply(buttons, stick);
            base.Update(gameTime);
        }

        void Apply(Buttons buttons, Vector2 leftStick)
        {
            for (int i = 0; i < sdlButtons.Length; i++)
                SDL_JoystickSetVirtualButton(joystick, i, (byte)((buttons & sdlButtons[i]) != 0 ? 1 : 0));
            // SDL's Y axis points down.
            SDL_JoystickSetVirtualAxis(joystick, 0, (short)(leftStick.X * short.MaxValue));
            SDL_JoystickSetVirtualAxis(joystick, 1, (short)(-leftStick.Y * short.MaxValue));
        }
    }
}
