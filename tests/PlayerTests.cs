/*
 * Walks the player through movement, facing, jumping, footstep sound and disabled input on a
 * 40-unit floor.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    public PlayerTests() => World.Reset();

    [Fact]
    public void J01_PlayerController_MovesFlipsJumpsAndPlaysFootsteps()
    {
        World.Hud();
        World.Ground(0, -0.5f, 40);
        GameObject player = World.Player();
        var rb = player.GetComponent<Rigidbody2D>();
        Host.Run(0.2f);
        // The floor's top is at y 0, so the player's centre rests at 0.5.
        Assert.Equal(0.5f, player.transform.position.y, 2);

        Host.SetAxis("Horizontal", -1);
        Host.Run(0.5f);
        // Horizontal -1 gives a velocity of minus moveSpeed, which is -5, and turns the player to
        // face left.
        Assert.Equal(-5f, rb.linearVelocity.x, 3);
        Assert.True(player.transform.position.x < -2f);
        Assert.False(player.GetComponent<PlayerController>()._facingRight);
        Assert.Equal(-1f, player.transform.right.x, 3);
        Assert.True(player.GetComponent<AudioSource>().isPlaying);

        Host.SetAxis("Jump", 1);
        Host.Run(2f / 60);
        // jumpSpeed is 8, and after two frames the upward speed is still above 7.
        Assert.True(rb.linearVelocity.y > 7f);
        Host.SetAxis("Jump", 0);
        Host.Run(0.2f);
        Assert.False(player.GetComponent<AudioSource>().isPlaying);

        // With input disabled, the horizontal velocity becomes 0 even though the axis is still at
        // -1.
        PlayerController.inputEnabled = false;
        Host.Step(1f / 60);
        Assert.Equal(0f, rb.linearVelocity.x);
    }
}
