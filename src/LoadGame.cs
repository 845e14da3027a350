using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadGame : MonoBehaviour
{
    public GameObject loadFlag;
    public string levelPath;

    // Use this for initialization
    void Start () 
	{
	}

	// Update is called once per frame
	public void Update ()
	{
	    // Polled every frame; levelPath loads as soon as some other object activates loadFlag.
	    if (loadFlag.activeSelf)
	    {
	        SceneManager.LoadScene(levelPath);
	    }
	}
}
