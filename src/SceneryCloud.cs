/*
 * Drifts each cloud sideways at its own speed, picked once in Start from ySpeedMin to ySpeedMax,
 * though it is applied to x.
 */
using UnityEngine;

public class SceneryCloud : MonoBehaviour
{
    public Transform[] cloud;
    public float ySpeedMin;
    public float ySpeedMax;

    float[] cloudSpeedModifier;

    // Use this for initialization
    void Start()
    {
        cloudSpeedModifier = new float[cloud.Length];
        for (int i = 0; i < cloudSpeedModifier.Length; i++)
        {
            cloudSpeedModifier[i] = Random.Range(ySpeedMin, ySpeedMax);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        for (int i = 0; i < cloud.Length; i++)
        {
            Vector3 p = cloud[i].localPosition;
            p.x += cloudSpeedModifier[i] * Time.deltaTime;
            // A cloud moving right that reaches x 9 reappears at -9, and one moving left wraps the
            // other way; a speed of exactly 0 never wraps.
            if (cloudSpeedModifier[i] > 0 && p.x >= 9.0f)
            {
                p.x = -9.0f;
            }
            else if (cloudSpeedModifier[i] < 0 && p.x <= -9.0f)
            {
                p.x = 9.0f;
            }
            cloud[i].localPosition = p;
        }
    }
}
