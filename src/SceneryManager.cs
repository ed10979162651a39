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

    /// <summary>
    /// Parks the incoming scenery far off-screen for one frame while both are active, then moves it
    /// into place before fading.
    /// </summary>
    IEnumerator changeSceneryCoroutine()
    {
        scenery[currentScenery].alpha = 1f;
        scenery[nextScenery].alpha = 0f;

        scenery[nextScenery].gameObject.transform.localPosition = new Vector3(0f, 100f, 0f);

        scenery[currentScenery].gameObject.SetActive(true);
        scenery[nextScenery].gameObject.SetActive(true);

        yield return null;

        scenery[nextScenery].gameObject.transform.localPosition = Vector3.zero;

        yield return null;

        float time = 1f;

        // currentScenery is swapped only when the fade-out ends, so another change started within
        // that second picks from the old index.
        DOTween.To((x) => { scenery[currentScenery].alpha = x; }, 1f, 0f, time).OnComplete(()=> {
            scenery[currentScenery].gameObject.SetActive(false);

            currentScenery = nextScenery;
        });

        DOTween.To((x) => { scenery[nextScenery].alpha = x; }, 0f, 1f, time);
    }

    public void changeScenery()
    {
        nextScenery = getRandomScenery();
        StartCoroutine(changeSceneryCoroutine());
    }

    /// <summary>
    /// Picks any index except the current one; with a single scenery the list is empty and
    /// Random.Range(0, 0) returns 0, so indexing fails.
    /// </summary>
    int getRandomScenery()
    {
        int newScenery = defaultScenery;
        List<int> candidates = new List<int>();
        for(int i = 0; i < scenery.Length; i++)
        {
            if(i != currentScenery)
            {
                candidates.Add(i);
            }
        }

        newScenery = candidates[Random.Range(0, candidates.Count)];

        return newScenery;
    }
}
