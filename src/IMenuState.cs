using UnityEngine;

/// <summary>
/// base class to every menu state object 
/// </summary>
public class IMenuState : MonoBehaviour
{
    /// <summary>
    /// this state is now open.
    /// </summary>
    public virtual void onStateEntered()
    {
    }

    /// <summary>
    /// this state is now closed.
    /// </summary>
    public virtual void onStateExit()
    {
    }

    /// <summary>
    /// this state is no longer the main state, but still visuable. one example would be a popup is opening on top of this state.
    /// </summary>
    public virtual void onStateHibernate()
    {
    }
}
