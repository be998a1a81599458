/*
 * Share picks ShareBird or SharePoints by the birdUnlock flag, and both of those methods have
 * empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

public class FBShareButton : MonoBehaviour
{

    IAPModalController modal;
    /// <summary>
    /// Starts true; calling SetBirdUnlock(false) routes Share to SharePoints.
    /// </summary>
    bool birdUnlock = true;

    private void Awake()
    {
        Destroy(this.gameObject);
        modal = GetComponentInParent<IAPModalController>();
    }

    public void ShareBird()
    {
    }

    public void SharePoints()
    {
    }

    public void Share()
    {
        if (birdUnlock)
        {
            ShareBird();
        }
        else
        {
            SharePoints();
        }
    }

    public void SetBirdUnlock(bool b)
    {
        if(b)
        {
            birdUnlock = true;
        }
        else
        {
            birdUnlock = false;
        }
    }
}
