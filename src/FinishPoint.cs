/*
 * Drives the level exit. While the player stands in the trigger with the key, a bar fills until
 * GameOver(false) is called; without the key the bar is hidden and a no-key notice is sent. After
 * a start delay, a level line check toward the player can also call FindExitDoor on GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishPoint : MonoBehaviour 
{
	private GameManager 	gameManager;
	private TutorialManager	tutorialManager;
	public GameObject		loadingBar;
	public Image			fillBar;

	private float			lerp;
	public bool				isTutorial;
	/// <summary>
	/// Counts down in Update and is never reset, so after 5 seconds the line check runs every
	/// frame.
	/// </summary>
	private float			delayCheck = 5;


	void Start()
	{
		if (isTutorial)
			tutorialManager	=  GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
		else
			gameManager	=  GameObject.Find("GameManager").GetComponent<GameManager>();
		
		loadingBar.SetActive (false);
	}

	void Update()
	{
		delayCheck 				-= Time.deltaTime;
		if (delayCheck <= 0)
		{
			if (isTutorial)
			{
				RaycastHit 		hit;
				if (Physics.Linecast(new Vector3(transform.position.x, 0.5f, transform.position.z), 
					new Vector3(tutorialManager.playerController.gameObject.transform.position.x, 0.5f, tutorialManager.playerController.gameObject.transform.position.z),
					out hit))
				{
					if (hit.distance <= 15f && hit.transform.tag == "Player" && !isTutorial)
					{
						gameManager.FindExitDoor();
					}
				}
			}
			else
			{
				RaycastHit 		hit;
				// Both ends sit at height 0.5, so the line is level. The hit is the first collider
				// along it, so anything in between blocks a Player hit.
				if (Physics.Linecast(new Vector3(transform.position.x, 0.5f, transform.position.z), 
					new Vector3(gameManager.playerController.gameObject.transform.position.x, 0.5f, gameManager.playerController.gameObject.transform.position.z),
					out hit))
				{
					if (hit.distance <= 15f && hit.transform.tag == "Player" && !isTutorial)
					{
						gameManager.FindExitDoor();
					}
				}
			}
		}
	}
	void OnTriggerStay(Collider coll)
	{
		if (coll.tag == "Player")
		{
			if (isTutorial)
			{
				tutorialManager.ClearedTutorial(5);
				if(tutorialManager.playerHasKey)
				{
					if (fillBar.fillAmount >= 1f)
					{
						if(isTutorial)
							tutorialManager.GameOver(false);
						else
							gameManager.GameOver(false);
					}
					else
					{
						// At 0.5 per second, an empty bar fills in 2 seconds of continuous stay.
						fillBar.fillAmount 	+= (Time.deltaTime * .5f);
					}
				}
				else
				{
					loadingBar.SetActive(false);
					tutorialManager.NotifyNoKey();
				}
			}
			else
			{
				if(gameManager.playerHasKey)
				{
					// Once the bar is full, GameOver(false) is called on every stay step while the
					// player remains.
					if(fillBar.fillAmount >= 1f)
					{
						gameManager.GameOver(false);
					}
					else
					{
						fillBar.fillAmount 		+= (Time.deltaTime * .5f);
					}
				}
				else
				{
					loadingBar.SetActive(false);
					gameManager.NotifyNoKey();
				}
			}
		}
	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "Player")
		{
			Logger.Log("Player enter");
			// Each entry restarts the bar from empty.
			fillBar.fillAmount		= 0f;
			loadingBar.SetActive(true);
		}
	}

	void OnTriggerExit(Collider coll)
	{
		if (coll.tag == "Player")
		{
			Logger.Log("Player exit");
			loadingBar.SetActive(false);
		}
	}
}
