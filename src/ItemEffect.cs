/*
 * Enabling the object pauses the grid and runs the overridable Play; Finish unpauses it, invokes
 * any callback, then destroys the object.
 */
using UnityEngine;
using System;



public class ItemEffect : MonoBehaviour
{
    public Action mCallback;
    void OnEnable()
    {
        Grid.GetInstance().Pause(true);
        Play();
    }

    public virtual void Play()
    {

    }

    public virtual void Finish()
    {
        Grid.GetInstance().Pause(false);
        if (mCallback != null)
        {
            mCallback();
        }
        GameObject.Destroy(gameObject);
    }
}
