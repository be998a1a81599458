/*
 * Owns the persisted SavedGame.Data and writes all of it as one binary file, SavedForest.dat, in
 * the app's internal files directory, or in persistentDataPath when that lookup fails. Awake
 * gathers the BirdSwitch objects and Start loads the save. On the first load, Load applies the
 * saved bird and season, then Start sets the score multiplier and shows the currency. The score,
 * unlock and daily-streak methods change savedGame and save right away, and the score methods also
 * refresh the object tagged Score.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class GameControl : MonoBehaviour {

    public TerrainControl terrainControl;
    public SavedGame.Data savedGame;
    List<BirdSwitch> selectableBirds;
    public GameObject birdLoadingText;

    ScoreControl scoreDisplay;

    /// <summary>
    /// Makes the bird and season apply only on the first Load, so later reloads replace data
    /// without resetting the scene.
    /// </summary>
    private bool initialLoad = true;

    private DateTime currentUTCtime;

    /// <summary>
    /// Scales currency in AddScore but not playerAcquiredPoints.
    /// </summary>
    private int multiplier = 1;

    private AudioControl sound;

    private void Awake()
    {
        sound = GameObject.Find("AudioControl").GetComponent<AudioControl>();

        // Gathered in Awake so that Load, called from Start, can match the saved bird;
        // addBirdSwitch can add switches later.
        GameObject[] selectableBirdList = GameObject.FindGameObjectsWithTag("BirdSwitch");
       
        selectableBirds = new List<BirdSwitch>();
        for (int i = 0; i < selectableBirdList.Length; i++)
        {
            BirdSwitch b = selectableBirdList[i].GetComponent<BirdSwitch>();
            selectableBirds.Add(b);
        }
    }

    // Use this for initialization
    void Start () {
        
        Load();
        UpdateMultiplier();

        GameObject scoreDisplayObject = GameObject.FindGameObjectWithTag("Score");

        if (scoreDisplayObject != null)
        {
            scoreDisplayObject.GetComponent<ScoreControl>().SetScore(savedGame.currency, false);
        }
    }

    public void Save()
    {
        
        UpdateMultiplier();
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing file, so every save replaces the whole record.
        FileStream file = File.Create(GetPath() + "/SavedForest.dat");
        bf.Serialize(file, savedGame);
        file.Close();
    }

    public void Load()
    {
        Debug.Log("loading...");
        if (File.Exists(GetPath() + "/SavedForest.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(GetPath() + "/SavedForest.dat", FileMode.Open))
            {
                // The file contents replace savedGame entirely.
                savedGame = (SavedGame.Data)bf.Deserialize(file);
            }

            if (initialLoad)
            {
                //loading saved bird
                bool found = false;
                for (int i = 0; i < selectableBirds.Count; i++)
                {
                    if(selectableBirds[i].birdIdentifier == savedGame.selectedBird)
                    {
                        selectableBirds[i].SetBird(false);
                        found = true;
                    }
                }

                // An id that matches no switch falls back to "robin".
                if (!found)
                {
                    savedGame.selectedBird = "robin";
                    //redundancy
                    for (int i = 0; i < selectableBirds.Count; i++)
                    {
                        if (selectableBirds[i].birdIdentifier == savedGame.selectedBird)
                        {
                            selectableBirds[i].SetBird(false);
                        }
                    }
                }
            }
        }
        else
        {
            Debug.Log("no file found");
            // With no file, savedGame keeps its current values and only selectedBird is set.
            savedGame.selectedBird = "robin";
            //redundancy
            for (int i = 0; i < selectableBirds.Count; i++)
            {
                if (selectableBirds[i].birdIdentifier == savedGame.selectedBird)
                {
                    selectableBirds[i].SetBird(false);
                }
            }
        }

        if (initialLoad)
        {
            terrainControl.SetSeason(savedGame.season, true);
            initialLoad = false;
        }
    }

    public bool UpdateLastPlayed()
    {
        currentUTCtime = DateTime.UtcNow;
        // Days counts whole days only: 23 hours gives 0 and no refresh, while 47 hours gives 1.
        int daysElapsed = currentUTCtime.Subtract(savedGame.lastDailyUpdate).Days;
        if (daysElapsed > 0)
        {
            Debug.Log("daily refresh " + currentUTCtime.Subtract(savedGame.lastDailyUpdate).Days + " days elapsed");
            Debug.Log("daily refresh " + currentUTCtime.Subtract(savedGame.lastDailyUpdate).Minutes + " min elapsed");
            savedGame.lastDailyUpdate = DateTime.UtcNow;
            // totalDaysPlayed of 0 marks a first play, which starts both counters at 1 below.
            if (savedGame.totalDaysPlayed > 0)
            {
                savedGame.totalDaysPlayed++;
                // Exactly one day keeps the streak; a longer gap restarts it at 1. Either way the
                // new day's reward is unclaimed.
                if (daysElapsed == 1)
                {
                    savedGame.consecutiveDaysPlayed++;
                    savedGame.rewardClaimed = false;
                    Save();
                    return true;
                }
                else
                {
                    savedGame.consecutiveDaysPlayed = 1;
                    savedGame.rewardClaimed = false;
                    Save();
                    return true;
                }
            }
            savedGame.totalDaysPlayed = 1;
            savedGame.consecutiveDaysPlayed = 1;
            Debug.Log("First play, setting start time");
            savedGame.rewardClaimed = false;
            Save();
            return true;
        }
        Debug.Log("no daily refresh " + currentUTCtime.Subtract(savedGame.lastDailyUpdate).Minutes + " min elapsed");
        Debug.Log("no daily refresh " + currentUTCtime.Subtract(savedGame.lastDailyUpdate).Days + " days elapsed");

        return false;
    }

    void UpdateMultiplier()
    {
        // The flags are checked from lowest to highest, so the highest one set wins: with both 2
        // and 4 set the multiplier is 4.
        if (savedGame.multiplier2)
        {
            multiplier = 2;
        }

        if (savedGame.multiplier3)
        {
            multiplier = 3;
        }

        if (savedGame.multiplier4)
        {
            multiplier = 4;
        }
    }
    

    public void UnlockBird(int index)
    { 
        savedGame.birdsUnlocked[index] = true;
        updateLastLight();
        Save();
    }

    public void updateLastLight()
    {
        int index = 1;
        // Walks up from index 1 while the next bird is unlocked. With unlocked flags [x, x, T, T,
        // F] it stops at 3, so the result is the end of an unlocked run starting at index 2, or 1
        // when bird 2 is locked.
        while (index < savedGame.birdsUnlocked.Length -1 && savedGame.birdsUnlocked[index+1])
        {
            index++;
        }
        savedGame.lastUnlockedWithLight = index;
        Save();
    }

    public void UpdateScore(int newHighScore)
    {
        if (newHighScore > savedGame.highScore)
        {
            savedGame.highScore = newHighScore;
            Save();
        }
    }

    public void AddScore(int score = 1)
    {
        // Adding 1 with multiplier 3 gives +3 currency but only +1 acquired point.
        savedGame.currency += score * multiplier;
        savedGame.playerAcquiredPoints += score;
        Save();
        // The display is looked up on every call, so an object tagged Score must exist at that
        // moment.
        scoreDisplay = GameObject.FindGameObjectWithTag("Score").GetComponent<ScoreControl>();
        scoreDisplay.SetScore(savedGame.currency, true);
    }

    public void RewardScore(int score = 1)
    {
        // Rewards skip the multiplier and acquired points, and they play the pickup sound.
        savedGame.currency += score;
        sound.PickupSound();
        Save();
        scoreDisplay = GameObject.FindGameObjectWithTag("Score").GetComponent<ScoreControl>();
        scoreDisplay.SetScore(savedGame.currency, true);
    }

    public void SubtractScore(int score = 1)
    {
        savedGame.currency -= score;
        Save();
        scoreDisplay = GameObject.FindGameObjectWithTag("Score").GetComponent<ScoreControl>();
        scoreDisplay.SetScore(savedGame.currency, true);
    }

    public void FinishRun(int d)
    {
        if (d > savedGame.bestDistance)
        {
            savedGame.bestDistance = d;
        }
        // Every finished run counts toward totalRuns, which the gift check requires to be at least
        // 2.
        savedGame.totalRuns++;
        Save();
    }

    public void addBirdSwitch(BirdSwitch newBird)
    {
        if(selectableBirds == null)
        {
            selectableBirds = new List<BirdSwitch>();
        }

        selectableBirds.Add(newBird);
    }

    public void setBird(string identifier)
    {
        savedGame.selectedBird = identifier;
        
        Save();
    }

    /// <summary>
    /// Asks the current Android activity for getFilesDir through JNI and returns its absolute path.
    /// A null path or any exception falls back to persistentDataPath, and the lookup repeats on
    /// every Save and Load.
    /// </summary>
    private string GetPath()
    {
        string tempPath = string.Empty;

        try
        {
            IntPtr cls = AndroidJNI.FindClass("android/content/ContextWrapper");
            IntPtr getFilesDir = AndroidJNIHelper.GetMethodID(cls, "getFilesDir", "()Ljava/io/File;");
            

            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity =
                    cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    IntPtr file = AndroidJNI.CallObjectMethod(obj_Activity.GetRawObject(),
                                                          getFilesDir, new jvalue[0]);

                    IntPtr fileClass = AndroidJNI.FindClass("java/io/File");

                    IntPtr getPath = AndroidJNIHelper.GetMethodID(fileClass, "getAbsolutePath", "()Ljava/lang/String;");

                    tempPath = AndroidJNI.CallStringMethod(file, getPath, new jvalue[0]);

                    if(tempPath != null)
                    {
                        Debug.Log("Got internal path: " + tempPath);
                    }
                    else
                    {
                        Debug.Log("Using fallback path");
                        tempPath = Application.persistentDataPath;
                    }

                    
                }
            }
        }
        catch(Exception e)
        {
            tempPath = Application.persistentDataPath;
            Debug.Log(e.ToString());
        }

        return tempPath;
    }
    

}
