/*
 * Drives the scene with each listed controller through a run, a turn, a jump and landing back at y
 * 0, and the camera toggle; rows marked true also check turning under CameraLock.
 */
using UnityEngine;
using Xunit;

public class ControllerTests {
	
	[Theory]
	[InlineData("scrPlayer121018", true)]
	[InlineData("scrPlayer120927", true)]
	[InlineData("scrPlayerOld1", false)]
	public void EarlierControllerDrivesTheCharacter (string controller, bool locks) {
		Scene scene = new Scene(controller);
		Transform body = scene.player.transform;
		scrCamera camera = scene.camera.GetComponent<scrCamera>();
		scene.Run("Vertical=1 30");
		// 30 frames of 1/60 s are half a second, so z comes to moveSpeed / 2.
		Assert.Equal(((dynamic)scene.controller).moveSpeed / 2, body.position.z, 2);
		scene.Run("Horizontal=1 30");
		float yaw = body.eulerAngles.y;
		Assert.InRange(yaw, 90f, 180f);
		scene.Run("Jump 10");
		Assert.True(body.position.y > 1);
		scene.Run("60");
		Assert.Equal(0f, body.position.y, 3);
		scene.Run("CameraToggle");
		Assert.Equal("high", camera.offsetCurrent);
		if (locks) {
			scene.Run("CameraLock Horizontal=1 10");
			Assert.Equal(yaw + 90, body.eulerAngles.y, 2);
			Assert.NotEqual(0f, scene.camera.transform.eulerAngles.y);
		}
	}
}
