/*
 * Holds the current run's currency, score and level, their best values, and the sound and
 * vibration settings, for other scripts to reach through the static instance. Each property setter
 * pushes its new value onto the matching labels, toggles or objects, so assigning through a
 * property rather than a field keeps the UI in step. Start loads stored values through those
 * setters. ResetGame and LoseGame bracket a run: reset clears score and level and re-arms the
 * single continue, while lose records new bests and then offers either a continue or a restart,
 * with an interstitial ad on every third restart.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Game;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set by the first object to reach Awake; any later copy leaves it unchanged.
    /// </summary>
    public static GameController instance;

    public TMP_Text CurrencyLabel;
    public List<TMP_Text> ScoreLabels;
    public List<TMP_Text> HighScoreLabels;

    public List<TMP_Text> LevelLabels;
    public List<TMP_Text> HighLevelLabels;
    public List<GameObject> FirstTimeHidden;  
    public List<Toggle> SoundsOption;
    public List<Toggle> VibroOption;

    public CurrencyEffect currencyEffect;

    int _currency;
    int _score;
    /// <summary>
    /// Level and best level start at 1, matching the default used when the best level is loaded.
    /// </summary>
    int _level = 1;
    int _highScore;
    int _highLevel = 1;

    bool _gamePlayed;
    /// <summary>
    /// Allows one continue per run; ShowContinue clears it and ResetGame sets it again.
    /// </summary>
    bool allowContinue = true;

    /// <summary>
    /// Counts losses that ended in the restart screen; it wraps back to 0 at 3.
    /// </summary>
    int gameNumber;

    bool _sounds = true;
    bool _vibration = true;

    public bool Sounds
    {
        get
        {
            return _sounds;
        }
        set
        {
            _sounds = value;
            // AudioListener.volume is global, so this mutes or unmutes all audio at once.
            AudioListener.volume = _sounds ? 1 : 0;

            foreach (Toggle s in SoundsOption)
            {
                s.isOn = _sounds; 
            }

        }
    }


    public bool Vibration
    {
        get
        {
            return _vibration;
        }
        set
        {
            _vibration = value;
            foreach (Toggle s in VibroOption)
            {
                s.isOn = _vibration;
            }

        }
    }


    public int Currency
    {
        get
        {
            return _currency;
        }
        set
        {
            _currency = value;
            CurrencyLabel.SetText(_currency.ToString());
            // Unlike the other values, currency is stored on every change, not only at the end of
            // a game.
            SPlayerPrefs.SetInt(Config.Currency, value);
        }

    }

  
    public bool GamePlayed
    {
        get
        {
            return _gamePlayed;
        }
        set
        {
            _gamePlayed = value;
            
            foreach (GameObject g in FirstTimeHidden)
            {
                // These objects stay hidden until a game has been played, and are shown once the
                // flag is true.
                g.SetActive(_gamePlayed);
            }
        }

    }
    public int Score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;
            foreach (TMP_Text l in ScoreLabels)
            {
                l.SetText(_score.ToString());
            }
        }
    }
    public int HiScore
    {
        get
        {
            return _highScore;
        }
        set
        {
            _highScore = value;

            foreach (TMP_Text l in HighScoreLabels)
            {
                l.SetText(_highScore.ToString());
            }
        }
    }


    public int Level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
            foreach (TMP_Text l in LevelLabels)
            {
                l.SetText(_level.ToString());
            }
        }
    }
    public int HiLevel
    {
        get
        {
            return _highLevel;
        }
        set
        {
            _highLevel = value;

            foreach (TMP_Text l in HighLevelLabels)
            {
                l.SetText(_highLevel.ToString());
            }
        }
    }
    

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        Application.targetFrameRate = 60;
        // Assigning through the properties refreshes the labels and toggles; the Currency setter
        // also writes the loaded value straight back to storage.
        Currency = SPlayerPrefs.GetInt(Config.Currency, Config.CurrencyDefault);
        HiScore = SPlayerPrefs.GetInt(Config.Score, 0);
        HiLevel = SPlayerPrefs.GetInt(Config.Level, 1);
        // Flags are stored as ints, and any stored value other than 1 reads as false.
        GamePlayed = SPlayerPrefs.GetInt(Config.GamePlayed, 0) == 1 ? true : false;
        Sounds = PlayerPrefs.GetInt(Config.Sounds, 1) == 1 ? true : false;
        Vibration = PlayerPrefs.GetInt(Config.Vibration, 1) == 1 ? true : false;
    }

    public void ResetGame()
    {
        Score = 0;
        Level = 1;
        allowContinue = true;
        Gameplay.instance.onStart();
    }

    public void LoseGame()
    {
        GamePlayed = true;
        SPlayerPrefs.SetInt(Config.GamePlayed, 1);
        // Only a strictly higher score counts; a tie leaves the best score unchanged.
        if (_highScore < _score)
        {
            MenuController.instance.SetHighScore(true);
            HiScore = _score;          
            SPlayerPrefs.SetInt(Config.Score, _score);
            Leaderboards.instance.UploadScore();
        }
        else
        {
            MenuController.instance.SetHighScore(false);
        }

        if (_highLevel < _level)
        {
            HiLevel = _level;
            SPlayerPrefs.SetInt(Config.Level, _level);
        }
        // ShowContinue clears allowContinue when it returns true, so it must be called only once
        // per loss.
        if(ShowContinue())
        {
            MenuController.instance.ShowContinue();
        }
        else
        {
            gameNumber++;

            // Example: three losses without a continue give counts 1, 2 and 3; the third resets
            // the count to 0 and shows an ad unless ads were removed.
            if (gameNumber == 3)
            {
                gameNumber = 0;
                if (!AdManager.instance.AdsRemoved())
                {

                    Debug.Log("Showing interstitial");
                    AdManager.instance.ShowInterstitial();
                }
            }


            MenuController.instance.ShowRestart(false);
        }
    }

    public void ContinueGame()
    {
        Gameplay.instance.ContinueGame();
    }

    bool ShowContinue()
    {
 
        // Example: losing at level 4 offers a continue; losing again in the same run does not,
        // until ResetGame is called.
        if(_level >= 3 && allowContinue)
        {
            allowContinue = false;
            return true;
        }
        else
        {
            return false;
        }
    }

 

    public void AddCurrency(int amount)
    {
        Currency += amount;    
        currencyEffect.gameObject.SetActive(true);
        // The empty callback means nothing further runs when the effect ends.
        currencyEffect.StartEffect(()=>{}, amount);
    }

    public void SetSounds(bool enabled)
    {
        Sounds = enabled;
        // The Sounds setter alone does not store the choice; this method adds the write so the
        // choice outlasts the session.
        PlayerPrefs.SetInt(Config.Sounds, _sounds ? 1 : 0);
    }

    public void SetVibration(bool enabled)
    {
        Vibration = enabled;
        PlayerPrefs.SetInt(Config.Vibration, _vibration ? 1 : 0);
    }

}
