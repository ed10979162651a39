using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;

public class EventManager : MonoBehaviour
{
    public bool isMultiTouch;
    public bool isDragLockEnabled;
    public LayerMask layerMask;
    public Camera eventCamera;

    // To implement drag locking
    GameObject dragLockedGameObject;

    bool firstFrameInputProcessed;

    Dictionary<int, GameObject> handledObjs = new Dictionary<int, GameObject>();
    Collider2D[] hitObjects = new Collider2D[3];

    // Use this for initialization
    void Start()
    {
        this.eventCamera = (this.eventCamera == null) ? Camera.main : this.eventCamera;
        Input.multiTouchEnabled = isMultiTouch;
    }

    GameObject getGameObjectFromInputPosition2D(Vector2 pos)
    {
        if (EventSystem.current == null)
            return null;

        int tempPointerId = -1;
#if (UNITY_IOS || UNITY_ANDROID)
        tempPointerId = 0;
#else
        tempPointerId = -1;
#endif
        if (EventSystem.current.IsPointerOverGameObject(tempPointerId))
            return null;

        if (EventSystem.current.currentSelectedGameObject != null)
            return null;
        
        Vector3 pos3 = this.eventCamera.ScreenToWorldPoint(pos);
        int numTouches = Physics2D.OverlapPointNonAlloc(pos3, hitObjects, layerMask.value);
        if (numTouches > 0)
        {
            return hitObjects[0].gameObject;
        }

        return null;
    }

    GameObject getGameObjectFromInputPosition2D(Touch touch)
    {
        return this.getGameObjectFromInputPosition2D(touch.position);
    }

    GameObject getGameObjectFromInputPosition(Vector2 pos)
    {
        if (EventSystem.current == null)
            return null;

        if (EventSystem.current.IsPointerOverGameObject())
            return null;

        Ray ray = this.eventCamera.ScreenPointToRay(pos);
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask.value))
        {
            return hit.transform.gameObject;
        }

        return null;
    }

    GameObject getGameObjectFromInputPosition(Touch touch)
    {
        return this.getGameObjectFromInputPosition(touch.position);
    }

    void setHandledObj(int key, GameObject data)
    {
        if (this.handledObjs.ContainsKey(key))
        {
            this.handledObjs[key] = data;
        }
        else
        {
            this.handledObjs.Add(key, data);
        }
    }

    GameObject getHandledObj(int key)
    {
        if (this.handledObjs.ContainsKey(key))
        {
            return this.handledObjs[key];
        }
        return null;
    }

    private void SafeSendMessage(GameObject obj, string methodName, object methodValue, SendMessageOptions msgOptions = SendMessageOptions.DontRequireReceiver)
    {
        if (obj != null)
            obj.SendMessage(methodName, methodValue, msgOptions);
    }

    private void SafeSendMessage(GameObject obj, string methodName, SendMessageOptions msgOptions = SendMessageOptions.DontRequireReceiver)
    {
        if (obj != null)
            obj.SendMessage(methodName, msgOptions);
    }

    void resolveTouch(Touch touch)
    {
        GameObject gameObj = this.getGameObjectFromInputPosition2D(touch);
        SafeSendMessage(gameObj, "MtOnTouch", touch);
        
        switch (touch.phase)
        {
            case TouchPhase.Began:
                if(isDragLockEnabled)
                    dragLockedGameObject = gameObj;
                this.setHandledObj(touch.fingerId, gameObj);
                SafeSendMessage(gameObj, "MtOnPressBegin");
                break;
            case TouchPhase.Stationary:
                if(isDragLockEnabled) {
                    SafeSendMessage(dragLockedGameObject, "MtOnPress");

                } else if (this.getHandledObj(touch.fingerId) == gameObj) {
                    SafeSendMessage(gameObj, "MtOnPress");
                }
                break;
            case TouchPhase.Moved:
                if(isDragLockEnabled) {
                    SafeSendMessage(dragLockedGameObject, "MtOnDrag", touch.deltaPosition);
                } else if (this.getHandledObj(touch.fingerId) == gameObj)
                {
                    SafeSendMessage(gameObj, "MtOnDrag", touch.deltaPosition);
                }
                else
                {
                    // Drag out
                    SafeSendMessage(this.getHandledObj(touch.fingerId), "MtOnDragOut", touch.deltaPosition);
                }
                break;
            case TouchPhase.Ended:
                if(isDragLockEnabled) {
                    SafeSendMessage(dragLockedGameObject, "MtOnRelease", true);
                    SafeSendMessage(dragLockedGameObject, "MtOnClick");
                } else if (this.getHandledObj(touch.fingerId) == gameObj)
                {
                    SafeSendMessage(gameObj, "MtOnRelease", true);
                    SafeSendMessage(gameObj, "MtOnClick");
                }
                else
                {
                    // Drag out
                    SafeSendMessage(this.getHandledObj(touch.fingerId), "MtOnRelease", false);
                }
                this.setHandledObj(touch.fingerId, null);
                if(isDragLockEnabled)
                    dragLockedGameObject = null;
                break;
            case TouchPhase.Canceled:
                if(isDragLockEnabled) {
                    SafeSendMessage(dragLockedGameObject, "MtOnCancel");
                } else {
                    SafeSendMessage(this.getHandledObj(touch.fingerId), "MtOnCancel");
                }
                this.setHandledObj(touch.fingerId, null);
                if(isDragLockEnabled)
                    dragLockedGameObject = null;
                break;
        }
    }

    void resolveClick()
    {
        GameObject gameObj = getGameObjectFromInputPosition2D(Input.mousePosition);

        if (Input.GetMouseButtonDown(0) && !firstFrameInputProcessed) {
            if(isDragLockEnabled)
                dragLockedGameObject = gameObj;
            this.setHandledObj(0, gameObj);
            SafeSendMessage(gameObj, "MtOnPressBegin");
            firstFrameInputProcessed = true;

        } else if (Input.GetMouseButton(0)) {

            if(isDragLockEnabled) {
                SafeSendMessage(dragLockedGameObject, "MtOnPress");
                SafeSendMessage(dragLockedGameObject, "MtOnDrag");
            } else if (this.getHandledObj(0) == gameObj) {
                SafeSendMessage(gameObj, "MtOnPress");
                SafeSendMessage(gameObj, "MtOnDrag");
            }
            else {
                SafeSendMessage(this.getHandledObj(0), "MtOnDragOut");
            }

        } else if(Input.GetMouseButtonUp(0)) {

            if(isDragLockEnabled) {
                SafeSendMessage(dragLockedGameObject, "MtOnRelease", true);
                SafeSendMessage(dragLockedGameObject, "MtOnClick");
            } else {
                GameObject lastHandledObj = this.getHandledObj(0);
                
                if ( lastHandledObj == gameObj) {
                    SafeSendMessage(gameObj, "MtOnRelease", true);
                    SafeSendMessage(gameObj, "MtOnClick");
                } else {
                    SafeSendMessage(lastHandledObj, "MtOnRelease", false);
                }
            }

            this.setHandledObj(0, null);
            if(isDragLockEnabled)
                dragLockedGameObject = null;
        
            firstFrameInputProcessed = false;
        
        }
    }

    static public Vector2 getScreenInputPos()
    {
        if (Input.touchCount > 0)
            return Input.GetTouch(0).position;
        return Vector2.zero;
    }

    // Update is called once per frame
    void Update()
    {
        if (isMultiTouch)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                this.resolveTouch(touch);
            }
        }
        else
        {
            if (Input.touchCount > 0)
            {
                this.resolveTouch(Input.GetTouch(0));
            }
        }
    }
}
