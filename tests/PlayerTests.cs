/*
 * Each test gets a fresh default scrPlayer scene, as xUnit builds the class anew per test, feeds
 * it typed lines and checks position, yaw, state, clip weights, bone roll, camera and printed
 * sounds. From Scene: the stone top is y 0 out to ±30 in x and z, the grass top is y -6, and the
 * ceiling's underside is y 4 from z -18 to -10; 30 frames are half a second.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayerTests {
	
	private readonly Scene scene = new Scene();
	private scrPlayer tuttle => (scrPlayer)scene.controller;
	private Transform body => scene.player.transform;
	private Animation clips => scene.player.GetComponent<Animation>();
	
	/// <summary>
	/// Heading of travel from a point, in degrees 0..360 and measured like yaw: moving along +z
	/// gives 0, along +x gives 90.
	/// </summary>
	private float Heading (Vector3 from) => (Mathf.Rad2Deg * MathF.Atan2(body.position.x - from.x, body.position.z - from.z) + 360) % 360;
	
	/// <summary>
	/// Steps single frames until the state is Land, giving up after 300 frames (five seconds) and
	/// failing then.
	/// </summary>
	private void Land () {
		for (int frame = 0; frame < 300 && tuttle.myState != scrPlayer.State.Land; frame++) {
			scene.Run("");
		}
		Assert.Equal(scrPlayer.State.Land, tuttle.myState);
	}
	
	/// <summary>
	/// Escaped so the text is matched literally, not as a pattern.
	/// </summary>
	private static int Count (string output, string line) => Regex.Matches(output, Regex.Escape(line)).Count;
	
	[Fact]
	public void RunsAlongItsFacingTurnsAtItsSpeedsAndBacksUpMirrored () {
		scene.Run("Horizontal=1 30");
		// Half a second of full right turn gives 100 degrees, a rate of 200 degrees a second.
		Assert.Equal(100f, body.eulerAngles.y, 2);
		scene.Run("Vertical=1 30");
		Assert.Equal(100f, Heading(Vector3.zero), 2);
		Assert.Equal(tuttle.moveSpeed / 2, body.position.magnitude, 2);
		Vector3 from = body.position;
		scene.Run("Vertical=-1");
		scene.Run("Vertical=-1 Horizontal=1 30");
		// Backing up, a right input lowers the yaw, here from 100 to 5.
		Assert.Equal(5f, body.eulerAngles.y, 2);
		Assert.Equal(180f, scene.boneMaster.localEulerAngles.z, 2);
		scene.Run("Vertical=-1");
		Assert.Equal(180f, scene.boneMaster.localEulerAngles.z, 2);
		Assert.True(body.position.z < from.z);
		scene.Run("");
		Assert.Equal(0f, scene.boneMaster.localEulerAngles.z, 2);
		scene.Run("Vertical=1 20");
		scene.Run("Jump Horizontal=1 30");
		// From 5 to 55 in half a second while jumping, half the ground turn rate.
		Assert.Equal(55f, body.eulerAngles.y, 2);
	}
	
	[Fact]
	public void ActionHeldSlowsRunningAndTurningToAFifth () {
		scene.Run("Vertical=1 Action 30");
		Assert.Equal(tuttle.moveSpeed / 2 * 0.2f, body.position.z, 2);
		scene.Run("Horizontal=1 Action 30");
		Assert.Equal(20f, body.eulerAngles.y, 2);
	}
	
	[Fact]
	public void JumpRisesWithItsSoundAndLandsBackToThePicker () {
		scene.Run("2");
		Assert.Equal("sound=sfxJump volume=0.7", Play.Lines(scene, "Jump").Trim());
		scene.Run("Jump 20");
		Assert.Equal(scrPlayer.State.Jump, tuttle.myState);
		Assert.Contains("anim=tJump", scene.Status());
		Assert.True(body.position.y > 5);
		Land();
		Assert.Equal(0f, body.position.y);
		scene.Run("Vertical=1 5");
		Assert.Equal(0f, body.position.z);
		Assert.Contains("anim=tLand", scene.Status());
		scene.Run("Vertical=1 2");
		Assert.Equal(scrPlayer.State.Walk, tuttle.myState);
		Assert.True(body.position.z > 0);
	}
	
	[Fact]
	public void LettingGoEarlyGivesAShortHopNotBeforeTheMinimumTime () {
		float Peak (int held) {
			// Each new Scene resets Engine, so after the first Peak the test's own scene is no
			// longer stepped; all its checks come before.
			Scene hop = new Scene();
			hop.Run("2");
			float peak = 0f;
			for (int frame = 0; frame < 60; frame++) {
				hop.Run(frame < held ? "Jump" : "");
				peak = Math.Max(peak, hop.player.transform.position.y);
			}
			return peak;
		}
		scene.Run("2");
		scene.Run("Jump 20");
		scene.Run("15");
		Assert.Contains("anim=tDrop", scene.Status());
		// Peak(n) holds Jump for the first n of 60 frames; holding 1 or 8 frames gives the same
		// height.
		Assert.Equal(Peak(1), Peak(8));
		Assert.True(Peak(8) < Peak(20));
		Assert.True(Peak(20) < Peak(60));
	}
	
	[Fact]
	public void ACeilingStopsTheRiseAtOnce () {
		scene.Run("Vertical=-1 24");
		scene.Run("20");
		int frames = 0;
		float peak = 0f;
		for (scene.Run("Jump"); tuttle.myState == scrPlayer.State.Jump && frames < 100; frames++) {
			scene.Run("Jump");
			peak = Math.Max(peak, body.position.y);
		}
		// The body spans y to y + 2 (center 1, height 2), so its top meets the ceiling's underside
		// at 4 when y is 2.
		Assert.Equal(2f, peak, 3);
		Assert.True(frames < 30);
	}
	
	[Fact]
	public void WalkingOffTheEdgeFallsWithTheFallClip () {
		scene.Run("Vertical=1 54");
		Assert.Equal(scrPlayer.State.Jump, tuttle.myState);
		Assert.True(tuttle.fellOffEdge);
		scene.Run("8");
		Assert.Contains("anim=tFall", scene.Status());
		Land();
		Assert.Equal(-6f, body.position.y);
	}
	
	[Fact]
	public void NoNewJumpWhileTheLandingClipHasWeight () {
		scene.Run("2");
		scene.Run("Jump");
		Land();
		scene.Run("10");
		Assert.True(clips["tLand"].weight > 0);
		Assert.DoesNotContain("sfxJump", Play.Lines(scene, "Jump"));
		scene.Run("30");
		Assert.Equal(0f, clips["tLand"].weight);
		Assert.Contains("sfxJump", Play.Lines(scene, "Jump"));
	}
	
	[Fact]
	public void CameraLockFacesEightWaysFromTheYawItBeganAtAndLettingGoFreesIt () {
		scene.Run("Horizontal=1 15");
		scene.Run("CameraLock Horizontal=1 30");
		// Under CameraLock full right faces 90 degrees from the yaw the lock began at: 15 frames
		// of turning gave 50, so 140.
		Assert.Equal(140f, body.eulerAngles.y, 2);
		Assert.Equal(140f, Heading(Vector3.zero), 2);
		scene.Run("CameraLock Vertical=1 Horizontal=1");
		Assert.Equal(95f, body.eulerAngles.y, 2);
		Assert.Equal(50f, scene.camera.transform.eulerAngles.y, 2);
		scene.Run("CameraLock Vertical=1 Horizontal=0.5");
		// Forward with half right gives 22.5 degrees, half of the 45 that full right gives.
		Assert.Equal(72.5f, body.eulerAngles.y, 2);
		scene.Run("CameraLock Vertical=1 Horizontal=-0.5");
		Assert.Equal(27.5f, body.eulerAngles.y, 2);
		Vector3 from = body.position;
		scene.Run("CameraLock Vertical=-1 10");
		Assert.Equal(230f, body.eulerAngles.y, 2);
		Assert.Equal(230f, Heading(from), 2);
		scene.Run("");
		Assert.Equal(50f, body.eulerAngles.y, 2);
		scene.Run("Horizontal=1 15");
		Assert.Equal(100f, body.eulerAngles.y, 2);
		scene.Run("CameraLock Vertical=-1");
		scene.Run("CameraLock");
		// Still held with no direction, the yaw stays at 100 + 180 from the backward frame;
		// letting go returns it to 100.
		Assert.Equal(280f, body.eulerAngles.y, 2);
		scene.Run("");
		Assert.Equal(100f, body.eulerAngles.y, 2);
	}
	
	[Fact]
	public void PicksIdleTurnAndBlendedWalkClips () {
		scene.Run("600");
		Assert.Equal(scrPlayer.State.Stance, tuttle.myState);
		scene.Run("2");
		Assert.Equal(scrPlayer.State.Idle, tuttle.myState);
		scene.Run("Horizontal=-1 20");
		Assert.Equal(scrPlayer.State.TurnL, tuttle.myState);
		Assert.Contains("anim=tTurnL", scene.Status());
		scene.Run("Horizontal=1 20");
		Assert.Equal(scrPlayer.State.TurnR, tuttle.myState);
		Assert.Contains("anim=tTurnR", scene.Status());
		scene.Run("Vertical=0.5 30");
		Assert.Equal(scrPlayer.State.Walk, tuttle.myState);
		Assert.Equal(0.5f, clips["tWalk"].weight);
		Assert.Equal(0.5f, clips["tRun"].weight);
	}
	
	[Fact]
	public void FeetStepOnStoneAndGrassOncePerContactAndNotWhileRising () {
		// The feet's trigger boxes span y -0.1 to 0.2, so they overlap the stone from the first
		// frame, yet nothing is printed.
		Assert.Equal("", Play.Lines(scene, "1"));
		string fall = Play.Lines(scene, "Vertical=1 54", "60");
		Assert.Equal(2, Count(fall, "sound=sfxStepGrass volume=1"));
		Assert.Equal(2, Count(fall, "sound="));
		scene.Run("Vertical=1 7");
		// Jumping back onto the stone, the feet come in over its side while still rising.
		Assert.Equal(1, Count(Play.Lines(scene, "Vertical=-1 Jump 11"), "sound="));
		// Within the stone's z range yet below its top, so the one sound came from the feet
		// entering its side.
		Assert.True(body.position.z < 30 && body.position.y < 0);
		string onto = Play.Lines(scene, "Vertical=-1 Jump 60", "20");
		Assert.Equal(2, Count(onto, "sound=sfxStepNormal volume=1"));
		Assert.Equal(2, Count(onto, "sound="));
	}
	
	[Fact]
	public void AFootIsReadyAgainOnlyATenthOfASecondAfterLeaving () {
		// Lifted 1.3 the feet are back on the stone 5 frames after leaving it; lifted 2, 10 frames after.
		scene.Run("10");
		body.position = new Vector3(0, 1.3f, 0);
		// Five frames are under the tenth of a second (6 frames), so no step sounds; ten frames
		// are over it.
		Assert.Equal("", Play.Lines(scene, "20"));
		body.position = new Vector3(0, 2f, 0);
		Assert.Equal(2, Count(Play.Lines(scene, "20"), "sound=sfxStepNormal"));
	}
}
