/*
 * Draws an animation sequence that starts with a rotation step and carries an overlay texture,
 * once before any update and once after the first Update. The test fails on those draws only if
 * one of them throws.
 */
using LorbeRio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BattleSub.Tests
{
    /// <summary>
    /// The engine's frame sequence, drawn with the running game's graphics device.
    /// </summary>
    public class AnimationSequenceTests
    {
        [Fact]
        public void AnOverlayIsDrawnBeforeAnyFrameAndAfterARotationStep()
        {
            Play.Run(p =>
            {
                p.ToMenu();
                Texture2D Frame = new Texture2D(p.Game.GraphicsDevice, 64, 64);
                var a = new AnimationSequence();
                a.AddRotate(0.2f, 0, false);
                a.Add(Frame, 1, false);
                a.OverlayTexture = new Texture2D(p.Game.GraphicsDevice, 32, 16);
                var sb = new SpriteBatch(p.Game.GraphicsDevice);
                sb.Begin();
                a.Draw(ref sb, Vector2.Zero, 1f);
                // The test expects Update(0), with no time passed, to apply the rotation step, so
                // CurrentRotate becomes that step's 0.2.
                a.Update(0);
                Assert.Equal(0.2f, a.CurrentRotate);
                a.Draw(ref sb, Vector2.Zero, 1f);
                sb.End();
            });
        }
    }
}
