/*
 * Spins a pickup at 100 degrees per second about Y. When a Player-tagged collider enters, it
 * reports itself to TutorialManager or GameManager per isTutorial, hides its minimap marker and
 * destroys itself.
 */
using UnityEngine;

public class Collectibles : MonoBehaviour 
{
	public Enums.ItemType	type;
	public MapObject		indicatorMiniMap;
	private GameManager		gameManager;
	private TutorialManager	tutorialManager;
	public bool				isTutorial;

	void Start()
	{
		if (isTutorial)
			tutorialManager	=  GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
		else
			gameManager	=  GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	void Update()
	{
		transform.Rotate (new Vector3 (0f, Time.deltaTime * 100, 0f));
	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "Player")
        {
			if (isTutorial)
				tutorialManager.GetItem(this);
			else
				gameManager.GetItem (this);
			indicatorMiniMap.SetState (false);
			Destroy(this.gameObject);
		}
	}
}
