/*
 * Logs the player in to Twitter and composes a tweet with a saved screenshot and their best
 * distance, then rewards a successful tweet. Share picks between a bird-unlock path and a points
 * path through the birdUnlock flag. Both paths log in and hand off to LoginCompleteWithCompose,
 * whose success callback runs RewardPlayer. RewardPlayer stamps the tweet time on the saved game
 * and then either unlocks the bird lock from the parent IAPModalController or grants 20 score,
 * hiding the grandparent canvas.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TwitterKit.Unity;


public class TwitterShareButton : MonoBehaviour
{
    /// <summary>
    /// Found in a parent during Awake; ShareBird calls it, so a missing parent controller fails
    /// there.
    /// </summary>
    private IAPModalController modal;
    private BirdLockOveraly birdLock;
    /// <summary>
    /// RewardPlayer reads this only after the login and compose callbacks finish, so whichever
    /// setter ran last decides the reward.
    /// </summary>
    private bool birdUnlock;

    private void Awake()
    {
        modal = this.GetComponentInParent<IAPModalController>();
    }
    // Use this for initialization
    void OnEnable ()
    {
        Twitter.Init();
    }

    public void startLogin()
    {
        Twitter.Init();

        // A login error is only logged, and no compose follows it.
        Twitter.LogIn(LoginCompleteWithCompose, (ApiError error) =>
        {
            Debug.Log(error.message);
        });
    }

    public void LoginCompleteWithCompose(TwitterSession session)
    {
        // If no object is tagged GameController, GetComponent is called on null and this throws
        // before the compose starts.
        GameControl gamecontrol = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();

        Debug.Log("Screenshot location="+Application.persistentDataPath + "/ForestFlyers.png");
        // The image is read from a fixed file name under persistentDataPath; nothing in this class
        // writes that file.
        string pathToImage = "file://" + Application.persistentDataPath + "/ForestFlyers.png";
        Twitter.Compose(session, pathToImage, "Check out my High Score: " + gamecontrol.savedGame.bestDistance.ToString() + "\nPlaying Forest Flyers!\nhttps://studio.example/flyers/\n\n", new string[] { "#ForestFlyers", "#mobilegames", "#iphonegames", "#androidgames" , "\n\n"},
        (string tweetId) =>
        {
            Debug.Log("Tweet Success, tweetId=" + tweetId);
            // Only a posted tweet earns a reward; failure and cancel just log.
            RewardPlayer();
        },
        (TwitterKit.Unity.ApiError error) =>
        {
                Debug.Log("Tweet Failed " + error.message);
                
        },
        () =>
        {
            Debug.Log("Compose cancelled");
        }
        );
    }
    public void ShareBird()
    {
        // The lock is captured now because the reward runs later, inside the compose callback.
        birdLock = modal.GetBirdLock();
        birdUnlock = true;
        Twitter.LogIn(LoginCompleteWithCompose, (ApiError error) =>
        {
            Debug.Log(error.message);
        });
    }
    public void SharePoints()
    {
        birdUnlock = false;
        Twitter.LogIn(LoginCompleteWithCompose, (ApiError error) =>
        {
            Debug.Log(error.message);
        });
    }
    void RewardPlayer()
    {
        GameControl gamecontrol = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
        gamecontrol.savedGame.lastTweet = DateTime.UtcNow;

        

        if (birdUnlock==true)
        {
            // If the lock is missing or inactive, nothing unlocks and the canvas stays open.
            if(birdLock!=null && birdLock.isActiveAndEnabled==true)
            {

                birdLock.IAPUnlock();

                GameObject canvas = this.transform.parent.parent.gameObject;
                if (canvas != null)
                {
                    canvas.SetActive(false);
                }

             }

        }
        else
        {
            // The points path always grants a fixed 20.
            gamecontrol.RewardScore(20);

            GameObject canvas = this.transform.parent.parent.gameObject;
            if (canvas != null)
            {
                canvas.SetActive(false);
            }
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // On resume, when pauseStatus is false, the grandparent canvas is hidden whatever the
        // tweet's outcome.
        if (pauseStatus == false)
        {
            GameObject canvas = this.transform.parent.parent.gameObject;
            if (canvas != null)
            {
                canvas.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The effect is the same as assigning b to birdUnlock directly.
    /// </summary>
    public void SetBirdUnlock (bool b)
    {
        if (b == true)
        {
            birdUnlock = true;
        }
        else if (b == false)
        {
            birdUnlock = false;
        }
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
}
