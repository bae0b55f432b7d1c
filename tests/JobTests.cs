/*
 * Drives the game with xUnit through Game's commands and the engine loop, and checks movement,
 * shooting, powerups, damage, score and the scene change. The expected values are counted in 0.01
 * s frames and 0.02 s physics steps. Each test starts from a scene the constructor has just built,
 * one frame in, so its clock starts at 0.01 s.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, so the tests run one at a time: the engine stand-in's time, input and scene are shared.
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so Start reloads the scene every time;
    /// PlayerPrefs is not reset.
    /// </summary>
    public JobTests() => Game.Start();

    static Vector2 Velocity(GameObject o) => o.GetComponent<Rigidbody2D>().velocity;
    static string Look() => Game.player.GetComponent<SpriteRenderer>().sprite.name;
    static string Gun() => Game.switcher.guns.Single(g => g.activeSelf).name;
    static int Gold() => Game.Shots().Count(s => s.GetComponent<SpriteRenderer>().sprite == Game.gold);

    [Fact]
    public void Start_RunsFramesAndTheHudCountsUp()
    {
        // With the first frame, 0.11 s has passed: five whole 0.02 s steps, hence score 5; the
        // trailing space keeps 50 from matching.
        Game.Do("wait 0.1");
        Assert.Contains("score=5 ", Game.Status());
        Game.Do("wait 0.1");
        Assert.Contains("score=10 ", Game.Status());
    }

    [Fact]
    public void Steer_MovesWithinTheOffsetBounds_CameraFollows_StopsOnDeath()
    {
        Game.Do("axes 1 1");
        Engine.Run(2);
        Assert.Equal(new Vector2(5, 2.5f), Velocity(Game.player));
        Assert.Equal(2, Game.movement.GetCameraOffset());
        Assert.Equal(10 + 3, Game.player.transform.position.x, 2);
        Game.Do("axes -1 -1");
        Engine.Run(0.2f);
        Assert.Equal(new Vector2(5, -2.5f), Velocity(Game.player));
        Assert.Equal(2 + 10 / 18f, Game.movement.GetCameraOffset(), 3);
        Assert.Equal(Game.player.transform.position.x + Game.movement.GetCameraOffset(), Game.camera.transform.position.x, 3);
        // 9 is the total damage the damage test deals before death; after it the offset stays
        // where it was.
        Game.Do("hit 9");
        Game.Do("axes 1 1");
        Engine.Run(0.2f);
        Assert.Equal(2 + 10 / 18f, Game.movement.GetCameraOffset(), 3);
    }

    [Fact]
    public void PrimaryFire_AimsAtTheMouse_HalfSpeedBehind_ShotsOffScreenDestroyed()
    {
        // Right edge at mid height: 640 pixels right of the centre, which at 72 pixels a unit is
        // about 8.9 units ahead of the camera.
        Game.Do("mouse 1280 360");
        Game.Do("fire 1");
        Engine.Run(0.2f);
        var shot = Assert.Single(Game.Shots());
        // The x part is capped by 20, the primaryProjectileVelocity that BuildGame sets.
        Assert.InRange(Velocity(shot).x, 19.5f, 20);
        Engine.Run(0.1f);
        // 0.3 s after fire starts, with primaryFireRate 0.25, two shots exist.
        Assert.Equal(2, Game.Shots().Length);
        Assert.Equal("basic", Gun());
        Game.Do("mouse 0 360");
        Engine.Run(0.25f);
        // Aimed behind the player, shots fly at 10, half the forward 20.
        Assert.Equal(10, ((Vector3)Velocity(Game.Shots().Last())).magnitude, 3);
        Assert.True(Velocity(Game.Shots().Last()).x < 0);
        Game.Do("fire 0");
        Engine.Run(2);
        Assert.Empty(Game.Shots());
    }

    [Fact]
    public void Burst_FiresVolleysBeforePrimary_UntilAmmoRunsOut()
    {
        Engine.Run(1);
        Game.Do("touch burst");
        Assert.Equal("burst", Game.hud.powerupIcon.sprite.name);
        Assert.Equal(12, Game.shooting.secondaryAmmo);
        Assert.Equal("burst", Gun());
        Game.Do("fire 1");
        Engine.Run(0.05f);
        Assert.Equal(24, Game.Shots().Length);
        Assert.Equal(11, Game.shooting.secondaryAmmo);
        Engine.Run(12);
        Assert.Equal(0, Game.shooting.secondaryAmmo);
        Assert.False(Game.hud.powerupIcon.enabled);
        Assert.Equal("basic", Gun());
    }

    [Fact]
    public void GoldenGun_ShotsAreGold_UntilAmmoRunsOut()
    {
        Engine.Run(1);
        // The powerup kind is goldenGun, but the model shown is named golden.
        Game.Do("touch goldenGun");
        Assert.Equal("golden", Gun());
        Game.Do("fire 1");
        Engine.Run(0.05f);
        Assert.Equal(1, Gold());
        Assert.Equal(9, Game.shooting.secondaryAmmo);
        Engine.Run(5);
        Assert.Equal(0, Game.shooting.secondaryAmmo);
        Engine.Run(0.3f);
        Assert.Equal(0, Gold());
        Assert.NotEmpty(Game.Shots());
    }

    [Fact]
    public void Shield_TakesOneHit_ShowsBrokenImage_HidesHalfASecondLater()
    {
        Game.Do("touch shield");
        Assert.Equal("shield", Game.health.ShieldSprite.sprite.name);
        Game.Do("hit 5");
        Assert.Equal("healthy", Look());
        Assert.Equal("brokenShield", Game.health.ShieldSprite.sprite.name);
        // 0.45 s and then 0.55 s bracket the half second before the shield hides.
        Engine.Run(0.45f);
        Assert.True(Game.health.ShieldSprite.gameObject.activeSelf);
        Engine.Run(0.1f);
        Assert.False(Game.health.ShieldSprite.gameObject.activeSelf);
        Game.Do("hit 5");
        Assert.Equal("damaged", Look());
    }

    [Fact]
    public void SpeedUp_FliesAt6WithItsEffect_ForSpeedUpDuration()
    {
        Game.Do("touch speedUp");
        Engine.Run(9.9f);
        Assert.Equal(6, Velocity(Game.player).x);
        Assert.True(Game.movement.speedUpFX.activeSelf);
        Engine.Run(0.2f);
        Assert.Equal(5, Velocity(Game.player).x);
        Assert.False(Game.movement.speedUpFX.activeSelf);
    }

    [Fact]
    public void SlowMo_ScalesTimeWithItsEffect_ForFourScaledSeconds()
    {
        Game.Do("touch slowMo");
        // Each frame advances time by 0.01 times 0.3 while slowed, so 13 s of frames is 3.9 scaled
        // seconds, still under four; 0.5 s more reaches 4.05.
        Engine.Run(13);
        Assert.Equal(0.3f, Time.timeScale);
        Assert.True(Game.slowMoEffect.activeSelf);
        Engine.Run(0.5f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Game.slowMoEffect.activeSelf);
    }

    [Fact]
    public void Score_OnePointAPhysicsStep_PlusIncreaseScore()
    {
        // 1.01 s in all gives 50 steps and score 50; 0.02 s more adds one step, so 50 + 1 + 7 =
        // 58.
        Engine.Run(1);
        Assert.Equal("50", Game.hud.scoreText.text);
        Game.Do("points 7");
        Engine.Run(0.02f);
        Assert.Equal("58", Game.hud.scoreText.text);
    }

    [Fact]
    public void Damage_ShowsStatesAtThirds_DeathSavesScoreAndLoadsGameOverScreen()
    {
        // Totals of 2.5, 3 and 6 out of the 9 that kill: below a third stays healthy, a third
        // shows damaged, two thirds critical.
        Game.Do("hit 2.5");
        Assert.Equal("healthy", Look());
        Game.Do("hit 0.5");
        Assert.Equal("damaged", Look());
        Game.Do("hit 3");
        Assert.Equal("critical", Look());
        Engine.Run(0.5f);
        var start = Game.player.transform.position;
        Game.Do("hit 3");
        Assert.False(Game.player.GetComponent<BoxCollider2D>().enabled);
        Assert.False(Game.movement.enabled);
        Assert.Equal(RigidbodyType2D.Static, Game.player.GetComponent<Rigidbody2D>().bodyType);
        int score = PlayerPrefs.GetInt("score");
        Assert.Equal(Game.hud.GetScore(), score);
        Engine.Run(0.75f);
        Assert.Equal("Game", Engine.scene);
        Assert.Equal(start.x - 3.5f, Game.player.transform.position.x, 1);
        Assert.Equal(start.y - 1, Game.player.transform.position.y, 1);
        Engine.Run(0.8f);
        Assert.Equal("GameOverScreen", Engine.scene);
        // GameOverScreen builds only the ScoreDisplay object.
        Assert.Equal("Your Score: " + score, Engine.objects.Single().GetComponent<Text>().text);
    }

    [Fact]
    public void Pickup_OnlyThePlayerPicksUp_KindNoneOnlyVanishes()
    {
        // The rock has a collider but is not the player, so its pickup stays in the scene.
        var rock = new GameObject("Rock");
        rock.AddComponent<BoxCollider2D>();
        var missed = Game.Touch(PowerupScript.powerupType.burst, rock);
        var none = Game.Touch(PowerupScript.powerupType.none, Game.player);
        // Destroyed objects leave the list at the end of a frame, so this run lets the none pickup
        // go.
        Engine.Run(0.05f);
        Assert.Contains(missed, Engine.objects);
        Assert.DoesNotContain(none, Engine.objects);
        Assert.False(Game.hud.powerupIcon.enabled);
        Assert.Equal(0, Game.shooting.secondaryAmmo);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Game.health.ShieldSprite.gameObject.activeSelf);
        Assert.Equal(5, Velocity(Game.player).x);
    }
}
