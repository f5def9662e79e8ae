using UnityEngine;

public class CameraCapture : MonoBehaviour {

	private float mTime;

	public string[] CatPrefabs;
	
	public int Index = 0;
	
	public GameObject Locator;
	public GameObject aCat;

	private int resWidth = 256; 
	private int resHeight = 256;

	void Start () {
		QualitySettings.antiAliasing = 4;

	}

	void LateUpdate() {
		if(Time.time - mTime > 1f) {
			if(aCat != null) {
				CaptureImage(CatPrefabs[Index-1]);
				Destroy( aCat );
				if(Index == CatPrefabs.Length) {
					Application.Quit();
					return;
				}
			}
			
			mTime = Time.time;
			
			aCat = (GameObject)Instantiate(Resources.Load("Cat/" + CatPrefabs[Index]), Vector3.zero, Quaternion.identity);
			aCat.GetComponent<CatController>().CatSize = 0.2f;
			aCat.transform.localScale = Vector3.one * 0.2f;

			aCat.transform.parent = Locator.transform;
			aCat.transform.localPosition = Vector3.zero;

			Index++;
		}
	}

	public void CaptureImage(string filename) {
		// We need to create a new RenderTexture object
		// with the resolution we wish to capture at
	    RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
		// We assign our camera's target texture to be
		// our new RenderTexture object
	    camera.targetTexture = rt;
		// Create a new Texture2D object, having the output
		// format of ARGB32 (i.e. with alpha channel)
	    Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.ARGB32, false);
		// We call our camera's Render function, which will
		// let our camera draw into our RenderTexture object
	    camera.Render();
	    // We set the active RenderTexture to be our RenderTexture
		// object
	    RenderTexture.active = rt;
		// We use the ReadPixels function of Texture2D to read
		// from the active RenderTexture (which is our RenderTexture
		// object, as we have just assigned it in the line above)
	    screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

		// We assign our camera's target texture to null, so that
		// the camera does not continue to render into our RenderTexture
		// object
	    camera.targetTexture = null;
	    RenderTexture.active = null;
	    Destroy(rt);
	    // We encode our Texture2D object as a PNG file, turning it
		// into an array of bytes
	    byte [] bytes = screenShot.EncodeToPNG();
	    Destroy(screenShot);
	    // We write our array of bytes to a file on disk
		System.IO.File.WriteAllBytes("Assets/Captured/"+filename+".png", bytes);
	}
}
