/*
 * Sizes the minimap camera viewport as a square near the screen's top-left corner, also in edit
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;
 
[ExecuteInEditMode]
public class MiniMap : MonoBehaviour
{
	public float minimapSize;
	public float offsetX;
	public float offsetY;
 
	public float adjustSize;
 
	public Camera minimapCam;
     
    void Update(){
        if (minimapCam == null)
        {
            return;
        }
 
		// Integer division: 1920 gives 192.
		adjustSize = Mathf.RoundToInt(Screen.width/10);
        minimapCam.pixelRect = new Rect(offsetX, Screen.height - minimapSize*adjustSize  - offsetY, minimapSize*adjustSize, minimapSize*adjustSize);
    }

}
