/*
 * Destroys its object after init's delay, measured on DOTween's time-scaled clock. Calling init
 * again restarts the timer, and OnDestroy kills a pending timer.
 */
using UnityEngine;
using DG.Tweening;

public class Wall : MonoBehaviour
{
  private Tween tweener;
  public float duration { get; private set; }

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  void OnDestroy()
  {
    if (tweener != null)
    {
      tweener.Kill();
    }
  }

  public void init(float t)
  {
    duration = t;

    if (tweener != null) 
    {
      tweener.Kill();
    }

    tweener = DOVirtual.DelayedCall(duration, onDurationElapsed, false);
  }

  private void onDurationElapsed()
  {
    Destroy(gameObject);
  }
}
