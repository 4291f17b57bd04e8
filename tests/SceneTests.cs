/*
 * Two xUnit tests drive a Scene by passing scripted input strings to Run, then check the resulting
 * positions and state of its sky, player and camera objects.
 */
using UnityEngine;
using Xunit;

public class SceneTests {
	
	[Fact]
	public void SkyTurnsOverThePlayerAtItsOwnHeight () {
		Scene scene = new Scene();
		scene.Run("Vertical=1 Horizontal=1 60");
		Vector3 sky = scene.sky.transform.position, player = scene.player.transform.position;
		// Checks that the player has actually moved, so matching sky x and z shows the sky
		// following the player.
		Assert.NotEqual(0f, player.x);
		Assert.Equal(player.x, sky.x);
		Assert.Equal(player.z, sky.z);
		Assert.Equal(100f, sky.y);
		Assert.Equal(0.5f, scene.sky.transform.localEulerAngles.z, 3);
	}
	
	[Fact]
	public void CameraToggleMovesBetweenOffsetsAndIgnoresAPressWhileMoving () {
		Scene scene = new Scene();
		scrCamera camera = scene.camera.GetComponent<scrCamera>();
		scene.Run("2");
		Assert.Equal(4f, scene.camera.transform.position.y, 3);
		scene.Run("CameraToggle");
		Assert.Equal("high", camera.offsetCurrent);
		Assert.True(camera.inMotion);
		scene.Run("5");
		// This press comes while inMotion is still true, so offsetCurrent must stay "high".
		scene.Run("CameraToggle");
		Assert.Equal("high", camera.offsetCurrent);
		scene.Run("30");
		Assert.False(camera.inMotion);
		// Once motion ends, the camera height changes from 4 to 12.
		Assert.Equal(12f, scene.camera.transform.position.y, 3);
		scene.Run("CameraToggle");
		scene.Run("30");
		Assert.Equal("normal", camera.offsetCurrent);
		Assert.Equal(4f, scene.camera.transform.position.y, 3);
	}
}
