using UnityEngine;

public class MapObject : MonoBehaviour
{
    /// <summary>
    /// Read every frame by Update, which makes the GameObject's active state match it.
    /// </summary>
    public bool isAvailable;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Logger.Log(isAvailable.ToString());
        if(isAvailable == true)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies the state at once, since an inactive object gets no Update to apply it.
    /// </summary>
    public void SetState(bool state)
    {
        isAvailable = state;
        gameObject.SetActive(state);
    }
}
