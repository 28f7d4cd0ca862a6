/*
 * Each frame the camera copies the player's rotation, pitches by rotateX, and sits varZ behind the
 * player's ground-level position along its own forward and varY above it.
 */
using UnityEngine;

public class ChasingCamera : MonoBehaviour 
{
	// Player can be assign in inspector
	public GameObject	targetPlayer;
	public float		varY;
	public float		varZ;
	public float		rotateX;
	public bool			isTutorial 			= false;

	private float		lerp;
	private Vector3 	offset;

	private GameManager	gameManager;
	private TutorialManager tutorialManager;

	void Start ()
	{
		offset  				= targetPlayer.transform.position - transform.position;
		if (isTutorial)
			tutorialManager		= GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
		else
			gameManager			= GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	void Update ()
	{
		// camera rotation
		transform.rotation  	= targetPlayer.transform.rotation;
		transform.Rotate(rotateX, 0, 0);

		Vector3 targetFlatPos 		= new Vector3(targetPlayer.transform.position.x, 0, targetPlayer.transform.position.z);

		// Example: player at (2, 1, 4) facing +Z, rotateX 0, varZ 5 and varY 3 gives (2, 3, -1),
		// because the player's height is dropped.
		Vector3 desiredPos		= targetFlatPos - transform.forward * varZ + Vector3.up * varY;

		transform.position 		= desiredPos;
	}
}
