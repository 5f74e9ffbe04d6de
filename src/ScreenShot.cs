/*
 * Listens for Request_ScreenShot and renders every camera into an offscreen texture 768 pixels
 * high with the screen's aspect ratio. It then copies the result into a readable Texture2D and
 * broadcasts it as ScreenShot_Texture.
 */
using UnityEngine;
using System;

/// <summary>
/// スクリーンショットを撮るクラス.
/// </summary>
public class ScreenShot : MessageListener
{
	// レンダリングに参加させるカメラ
	public Camera ScreenShotCamera;

	float _baseCameraSize = 0.0f;

	float _sizeRate = 1.0f;

	protected override void AwakeImpl ()
	{
		base.AwakeImpl ();
	}

	protected override void AddMessageListener ()
	{
		base.AddMessageListener ();
		AddListener (MessageID.Request_ScreenShot);
	}

	protected override void OnMessage (MessageID msgID, System.Object sender, System.Object data)
	{
		base.OnMessage (msgID, sender, data);

		switch (msgID) {

		case MessageID.Request_ScreenShot:
			SetScreenShot ();
			break;
		}
	}

	private void SetScreenShot() {
		float targetSize = 768.0f;
		// Example: on a 1920x1080 screen the width is 1920 * 768 / 1080 = 1365.3, cut to 1365.
		Vector2 size = new Vector2 (Screen.width * targetSize / Screen.height, targetSize);

		TakeShot ((int)size.x, (int)size.y, 1.0f);

	}

	public void TakeShot (int w, int h, float widthRate)
	{
		// 新しいRenderTextureを作る
		RenderTexture rt = new RenderTexture (w, h, 24);

		// すべてのカメラが結果をrtに描くようにする
		foreach (Camera camera in Camera.allCameras) {
			// Each camera's own target is put back after rendering, so the normal display is
			// unchanged.
			RenderTexture oldRt = camera.targetTexture;
			camera.targetTexture = rt;
			camera.Render ();
			camera.targetTexture = oldRt;
		}


		// Texture2D を作る
		Texture2D img = new Texture2D ((int)(w * widthRate), h, TextureFormat.ARGB32, false);


		// RenderTextureからTexture2Dを作る
		RenderTexture.active = rt;

		img.ReadPixels (new Rect (0, 0, w, h), 0, 0);
		img.Apply ();

		// 一応 nullを入れておく
		RenderTexture.active = null;
		Destroy (rt);

		// The Texture2D is not destroyed here; it goes to the message receivers.
		SendMessage (MessageID.ScreenShot_Texture, img);
	}


	void Start()
	{
	}
}
