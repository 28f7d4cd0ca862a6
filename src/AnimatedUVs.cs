using UnityEngine;

/// <summary>
/// Scrolls a material's texture offset over time. The offset is written to the shared material, so
/// every renderer that uses it scrolls together.
/// </summary>
public class AnimatedUVs : MonoBehaviour 
{
	//add this script to the model that contains the material with animation we want to use
	//by making our material more tiling, we can avoid tile seams using this script
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
	
	Vector2 uvOffset = Vector2.zero;
	
	void LateUpdate() 
	{
		// The offset keeps accumulating while the renderer is disabled, so the scroll resumes at
		// its advanced position.
		uvOffset += ( uvAnimationRate * Time.deltaTime );
		//if animation is enabled for model only, make it appear
		if( GetComponent<Renderer>().enabled )
		{
			// materialIndex must be within sharedMaterials.
			GetComponent<Renderer>().sharedMaterials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
		}
	}
}
