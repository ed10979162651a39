/*
 * Keeps one scenery active and cross-fades to a randomly chosen different one when changeScenery
 * is called, with a static instance set in Awake for other code to reach. The pick excludes the
 * current index, the coroutine switches currentScenery at once, and both alpha tweens run for one
 * second. When its fade-out ends, the outgoing scenery is deactivated unless it has become current
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class SceneryManager : MonoBehaviour {

    public int defaultScenery;

    public Scenery[] scenery;

    static SceneryManager instance = null;
    public static SceneryManager Instance
    {
        get { return instance; }
    }
    void Awake()
    {
        instance = this;
    }

    int currentScenery;
    int nextScenery;

    // Use this for initialization
    void Start ()
    {
        currentScenery = defaultScenery;       
	}

	// Update is called once per frame
	void Update ()
    {
		
	}

    IEnumerator changeSceneryCoroutine()
    {
        // Each change fades its own pair; currentScenery names the incoming one at once, so a
        // change started within the fade picks from it.
        int prevScenery = currentScenery;
        int newScenery = currentScenery = nextScenery;

        scenery[prevScenery].alpha = 1f;
        scenery[newScenery].alpha = 0f;

        // The incoming scenery is activated at y 100 for one frame and moved back to the origin on
        // the next frame, so its first active frame is drawn away from the origin.
        scenery[newScenery].gameObject.transform.localPosition = new Vector3(0f, 100f, 0f);

        scenery[prevScenery].gameObject.SetActive(true);
        scenery[newScenery].gameObject.SetActive(true);

        yield return null;

        scenery[newScenery].gameObject.transform.localPosition = Vector3.zero;

        yield return null;

        float time = 1f;

        DOTween.To((x) => { scenery[prevScenery].alpha = x; }, 1f, 0f, time).OnComplete(()=> {
            if (prevScenery != currentScenery) scenery[prevScenery].gameObject.SetActive(false);
        });

        DOTween.To((x) => { scenery[newScenery].alpha = x; }, 0f, 1f, time);
    }

    public void changeScenery()
    {
        nextScenery = getRandomScenery();
        StartCoroutine(changeSceneryCoroutine());
    }

    /// <summary>
    /// Needs at least two sceneries, otherwise the candidate list is empty.
    /// </summary>
    int getRandomScenery()
    {
        List<int> candidates = new List<int>();
        for(int i = 0; i < scenery.Length; i++)
        {
            if(i != currentScenery)
            {
                candidates.Add(i);
            }
        }

        return candidates[Random.Range(0, candidates.Count)];
    }
}
