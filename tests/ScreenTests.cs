/*
 * Checks ScreenShot's texture size and how the resolution components fit the camera, canvas and
 * play background to the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
	[Fact]
	public void ScreenShotRequestGivesTheTexture()
	{
		World.Reset();
		MiscRig.Build<Camera>(null, false);
		MiscRig.Build<ScreenShot>();
		var got = MiscRig.Listen(MessageID.ScreenShot_Texture);
		MiscRig.Send(MessageID.Request_ScreenShot);
		Host.Run(0.1f);

		// 768 high at the screen's aspect (720 x 1280).
		var shot = Assert.IsType<Texture2D>(got.Last(MessageID.ScreenShot_Texture));
		// 768 * 720 / 1280 gives 432.
		Assert.Equal(432, shot.width);
		Assert.Equal(768, shot.height);
		Assert.Empty(Host.Exceptions);
	}

	// A screen narrower than 9:16 shows more height; a wider one keeps the 720 x 1280 view.
	[Theory]
	[InlineData(1080, 2340, 7.8f, 1560f, 1.25f)]
	[InlineData(768, 1024, 6.4f, 1280f, 1f)]
	public void CameraCanvasAndPlayBackgroundFitTheScreen(int width, int height, float cameraSize, float canvasHeight, float backgroundScale)
	{
		World.Reset();
		Host.SetScreen(width, height);
		var camera = MiscRig.Build<Camera>(null, false);
		camera.gameObject.AddComponent<UIResolutionCamera>();
		var canvas = MiscRig.Build<CanvasScaler>(c => c.referenceResolution = new Vector2(720, 1280), false);
		canvas.gameObject.AddComponent<UIResolutionCanvas>();
		// The background starts at scale 2, so the asserted value shows that
		// UIResolutionPlayBackground rewrote it.
		var background = MiscRig.Build<UIResolutionPlayBackground>(b => b.transform.localScale = Vector3.one * 2f, false);
		Host.Frame();

		// 720 * 2340 / 1080 gives 1560. In both rows, the camera size is the canvas height divided
		// by 200.
		Assert.Equal(cameraSize, camera.orthographicSize, 3);
		Assert.Equal(canvasHeight, canvas.referenceResolution.y, 3);
		Assert.Equal(Vector3.one * backgroundScale, background.transform.localScale);
		Assert.Empty(Host.Exceptions);
	}
}
