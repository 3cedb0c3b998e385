// Stand-in for SilverSprite's input types: the game's mouse and game pad states, read from
// MonoGame's.
using Xna = Microsoft.Xna.Framework.Input;

namespace SilverArcade.SilverSprite.Input
{
    public enum ButtonState { Released, Pressed }

    /// <summary>
    /// A value type with == and !=, so the game's "prevMouse != null" compiles and always holds.
    /// </summary>
    public record struct MouseState(int X, int Y, ButtonState LeftButton);

    public static class Mouse
    {
        public static MouseState GetState()
        {
            Xna.MouseState state = Xna.Mouse.GetState();
            return new MouseState(state.X, state.Y, (ButtonState)state.LeftButton);
        }
    }

    public record struct GamePadButtons(ButtonState Back);

    public record struct GamePadState(GamePadButtons Buttons);

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex index)
        {
            return new GamePadState(new GamePadButtons((ButtonState)Xna.GamePad.GetState(index).Buttons.Back));
        }
    }
}
