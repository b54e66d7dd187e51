/*
 * Loads a scene behind a progress screen: LoadScene needs the instance registered in Awake, resets
 * the time scale, and runs a coroutine that first loads build scene 1, then loads the target in
 * the background with activation held back.
 */
using System.Collections;
using UnityEngine;

public class LoadSceneMgr : MonoBehaviour
{
    static LoadSceneMgr i;

    public static LoadSceneMgr Instance
    {
        get {
            return i;
        }
    }

	private void Awake()
	{
        i = this;
	}

    public static void LoadScene( string sceneName)
	{
        Time.timeScale = 1f;
        Instance.StartCoroutine (Instance.BeginLoadScene (sceneName));
	}

    IEnumerator BeginLoadScene(string sceneName) 
	{

		Application.backgroundLoadingPriority = ThreadPriority.Low;
		yield return Application.LoadLevelAsync (1);
		
        UISlider sl = GameObject.Find ("SLIDER_PROGRESS").GetComponent<UISlider> ();

		AsyncOperation async = Application.LoadLevelAsync( sceneName );
		async.allowSceneActivation = false;

		// While activation is held, progress stops at 0.9; after that the slider fills at 0.33 per
		// second, about three seconds from empty, before activation is allowed.
		while (async.progress < 0.9f) {
			yield return new WaitForEndOfFrame();
		}
		
		while (sl.sliderValue < 1) {
			sl.sliderValue += 0.33f * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		sl.sliderValue = 1;


        Debug.LogError ("BeginLoadScene_____________________________________");
		yield return new WaitForEndOfFrame ();
		async.allowSceneActivation = true;
        Application.backgroundLoadingPriority = ThreadPriority.Low;
	}
}
