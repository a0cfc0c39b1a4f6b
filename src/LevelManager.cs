/*
 * Loads every level definition from two XML configs at startup and runs a level from scene load to
 * pass or fail. LoadLevel sets curLevel and loads a scene asynchronously, and the sceneLoaded
 * handler then spawns the vehicle, camera, UI and vehicle manager and resets the per-run counters.
 * It then starts a one-second countdown, either straight away or after an interstitial ad or the
 * newbie tutorial. While GameStateManager.state is Running, Update drains the time limit and
 * CheckLevel moves through the group's consecutive sections and applies the pass or fail rule of
 * the level type. OnLevelPass and OnLevelFail set the state back to Finished, which makes Update
 * idle again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour {
    /// <summary>
    /// Only the first LevelManager to wake is stored here; later instances load no configs and
    /// register no scene hook.
    /// </summary>
    private static LevelManager _instance;
    public int testLevelId = 1;
    /// <summary>
    /// GetSubLevelInfo sets this to the sum of every section distance in the current group, and the
    /// Sub and Gold progress cursor divides by it.
    /// </summary>
    private int _totalDistance;    //这里的distance都是指相对分割过的出发点的距离
    /// <summary>
    /// Holds the z position where the current section ends: it starts at the first section's
    /// distance, and each section advance in CheckLevel adds the next section's distance.
    /// </summary>
    private float _subDistance;    //指相对总出发点的距离
    /// <summary>
    /// Nothing in this class clears it, so the start-level interstitial is shown at most once per
    /// manager lifetime.
    /// </summary>
    private bool _showStartLevelInterst;
    public System.Action<LevelInfo> onChangeLevel;

    /// <summary>
    /// The next number the countdown shows: it runs 3, 2, 1, 0, and the tick that sees -1 starts
    /// the race.
    /// </summary>
    private int _countDownTime = 3;
    /// <summary>
    /// Common levels come first, so the first-match lookups below find a common entry before a
    /// special one.
    /// </summary>
    private List<LevelInfo> _levelInfos = new List<LevelInfo>();
    /// <summary>
    /// Cumulative fraction of the group distance reached at the end of each section, filled in
    /// place by GetSubLevelInfo.
    /// </summary>
    private List<float> _stages = new List<float>();
    /// <summary>
    /// Remaining seconds: it starts at passTime, grows by each new section's passTime and by
    /// AddTime, and Update drains it to zero.
    /// </summary>
    private float _time;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _gold = 0;

    /// <summary>
    /// Seconds held above the LimitSpeed threshold; a dip resets it until the goal has been
    /// reached.
    /// </summary>
    private float _speedTime;
    private LevelInfo _nextSect;
    /// <summary>
    /// Zero-based index of the current section within its group; _subLevelCount is the number of
    /// sections in the group.
    /// </summary>
    private int _subLevelIndex = 0;
    private int _subLevelCount = 0;

    //speed情况
    private bool _rearchSpeed = false;

    public static LevelManager instance {
        get { return _instance; }
    }

    private LevelInfo _curLevel;

    #region overtake
    /// <summary>
    /// Incremented by OverTake and compared with param1 in Overtake levels.
    /// </summary>
    private int _overTake;
    #endregion

    // Use this for initialization
    void Awake() {
        if (_instance == null) {
            _instance = this;
            _levelInfos = Utils.LoadXML<LevelInfo>("Cfg/CommonLevel");
            _levelInfos.AddRange(Utils.LoadXML<LevelInfo>("Cfg/SpecailLevel"));
            // Each scene load except the entry and garage scenes, compared in lower case, starts a
            // run with whatever curLevel holds.
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        }
    }

    void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1) {
        Debug.Log("levelName:" + arg0.name);
        string levelName = arg0.name.ToLower();
        if (levelName.Equals("entry") || levelName.Equals("garage")) {
            return;
        }
        OnEnterLevel();
    }

    public float subDistance {
        get { return _subDistance; }
    }

    private void OnEnterLevel() {
        PlayerData.instance.startLevel = true;
        AdManager.instance.curAd.HideBanner();
        // Hides the loading panel that LoadLevel showed before the async load began.
        ShowLoading(false);
        // The prefab path is built from the player's current vehicle number.
        GameObject mtcTemp = Resources.Load("Model/Vehicle/motor" + PlayerData.instance.curUseVehicle) as GameObject;
        GameObject.Instantiate(mtcTemp);
        GameObject mainCamera = Resources.Load("Main Camera") as GameObject;
        GameObject.Instantiate(mainCamera);
        GameObject canvas = Resources.Load("UI/Canvas") as GameObject;
        GameObject.Instantiate(canvas);
        GameObject vehicleManager = Resources.Load("VehicleManager") as GameObject;
        GameObject.Instantiate(vehicleManager);
        // Finished keeps Update idle during the countdown, and CountDown switches the state to
        // Running.
        GameStateManager.state = GameState.Finished;

        #region GroupInfo
        _totalDistance = curLevel.distance;
        // The first section ends at its own distance, and CheckLevel extends this value as
        // sections are passed.
        _subDistance = curLevel.distance;
        _subLevelIndex = 0;
        _subLevelCount = 0;
        _overTake = 0;
        // Assigned rather than added, so this discards the passTime that the curLevel setter added
        // when LoadLevel set the level.
        _time = curLevel.passTime;
        _gold = 0;
        _countDownTime = 3;
        _rearchSpeed = false;
        _speedTime = 0f;
        PlayerData.instance.reviveCount = 0;

        // Replaces the distance set above with the sum over all sections of the group and refills
        // _stages.
        _totalDistance = GetSubLevelInfo(curLevel.group, _stages, out _subLevelCount);

        // A single-section group has a count of 1, so no next section is looked up.
        if (_subLevelIndex < _subLevelCount - 1) {
            _nextSect = GetLevelFromId(_curLevel.id + 1);
        }
        #endregion
        // Newbies see no ad; the tutorial's end callback starts the countdown instead.
        if (PlayerData.instance.newBie) {
            StartNewBie();
        } else {
            // In every branch the countdown is started either from the ad's close callback or
            // immediately.
            if (AdManager.instance.curAd.HasInterstitial(AlneNorAd.PAGE_MAIN)) {
                // The first interstitial is tied to group 2 and guarded by the saved firstInterst
                // flag; this branch also sets _showStartLevelInterst, so the start-level ad is not
                // shown afterwards.
                if (!PlayerData.instance.firstInterst && curLevel.group == 2) {
                    AdManager.instance.ShowInterstitial(AlneNorAd.PAGE_MAIN, AdManager.INTERSECT_CUSTOM_FIRST, (val) => {
                        InvokeRepeating("CountDown", 0, 1);
                    });
                    PlayerData.instance.firstInterst = true;
                    _showStartLevelInterst = true;
                } else {
                    if (!_showStartLevelInterst) {
                        AdManager.instance.ShowInterstitial(AlneNorAd.PAGE_MAIN, AdManager.INTERSECT_CUSTOM_STARTLEVEL, (val) => {
                            InvokeRepeating("CountDown", 0, 1);
                        });
                        _showStartLevelInterst = true;
                    } else {
                        InvokeRepeating("CountDown", 0, 1);
                    }
                }
            } else {
                InvokeRepeating("CountDown", 0, 1);
            }
        }
    }

    private void StartNewBie() {
        GameObject newBieGO = GameObject.Find("Global/Window/NewBie_UI");
        newBieGO.SetActive(true);
        UINewBie newBie = newBieGO.GetComponent<UINewBie>();
        newBie.onEnd = () => {
            Umeng.Analytics.Event("NewBie");
            InvokeRepeating("CountDown", 0, 1);
        };
    }

    /// <summary>
    /// Runs once per second. Trace: the calls show 3, 2 and 1, then 0 with the start sound, and the
    /// fifth call, at -1, hides the image and starts the run about four seconds after the first.
    /// </summary>
    void CountDown() {
        ShowCountDown(_countDownTime);
        if (_countDownTime == 0) {
            SoundManger.instance.PlayStartSound();
        }
        if (_countDownTime < 0) {
            Umeng.GA.StartLevel(curLevel.group + string.Empty);
            UIManager.instance.hud.gameObject.SetActive(true);
            GameStateManager.state = GameState.Running;

            //正式开始游戏		
            CancelInvoke("CountDown");
            LevelType levelT = curLevel.levelType;
            // Regular levels show the quest tip, and special levels show the progress panel.
            if (!curLevel.special) {
                UIManager.instance.hud.ShowQuestTip();
            } else {
                UIManager.instance.hud.ShowProgressPanel();
            }
            UIManager.instance.hud.ShowExtraInfo(false, string.Empty, string.Empty);

            if (_subLevelIndex < _subLevelCount - 1) {
                _nextSect = GetLevelFromId(_curLevel.id + 1);
            }

            // The switch below calls InitProgress a second time, with null stages, for every level
            // type.
            UIManager.instance.hud.InitProgress(true, _stages);
            UIManager.instance.hud.ShowLevelInfo(!curLevel.special, curLevel.group);
            switch (levelT) {
                // Endless levels drop the progress bar and move the distance label into the
                // remaining-time slot, whose display is hidden; the best distance appears only
                // once one has been recorded.
                case LevelType.Endless: {
                        UIManager.instance.hud.InitProgress(false, null);
                        RectTransform rectTime = UIManager.instance.hud.remainTimeGO.GetComponent<RectTransform>();
                        RectTransform rect_dt = UIManager.instance.hud.distanceGO.GetComponent<RectTransform>();
                        rect_dt.anchoredPosition = rectTime.anchoredPosition;
                        UIManager.instance.hud.ShowRemainTime(false, _time);
                        float bestDis = PlayerData.instance.bestDistance;
                        if (bestDis > 0) {
                            UIManager.instance.hud.ShowBestDistance(true, bestDis);
                        } break;
                    }
                // Although it comes before the Overtake case, default still only catches types
                // that have no case of their own.
                default: UIManager.instance.hud.InitProgress(true, null); break;
                case LevelType.Overtake: UIManager.instance.hud.InitProgress(false, null); break;
            }

            if (levelT == LevelType.Gold) {
                UIManager.instance.hud.goldGO.SetActive(true);
                UIManager.instance.hud.txtGold.text = goldCollection + string.Empty;
            }
        }
        // Decremented after the checks, so the value shown on a tick is the same one tested on
        // that tick.
        _countDownTime--;
    }

    public float time {
        get { return _time; }
        set { _time = value; }
    }

    void Update() {
        if (GameStateManager.state == GameState.Finished) {
            return;
        }
        if (curLevel == null) {
            return;
        }
        #region Time Count Down
        // The warning flag turns on once the whole seconds left drop to 10 or fewer; at zero the
        // clock is clamped and the sound is stopped on every frame.
        if (_time > 0) {
            _time -= Time.deltaTime;
            SoundManger.instance.PlayCountDownSound((int)_time <= 10);
        } else {
            _time = 0;
            SoundManger.instance.PlayCountDownSound(false);
        }
        #endregion

        #region Check LevelInfo
        CheckLevel();
        #endregion
    }

    public LevelInfo nextSect {
        get { return _nextSect; }
    }

    void CheckLevel() {
        // The type is read before any section advance, so a frame that changes sections is still
        // judged by the previous section's type.
        LevelType levelT = curLevel.levelType;
        // Nothing is updated until the bike exists.
        if (BikeControlEx.instance == null) return;
        float curDis = BikeControlEx.instance.position.z;

        //共用
        UIManager.instance.hud.ShowDistance(true, curDis / 1000);
        if (levelT != LevelType.Endless) {
            UIManager.instance.hud.ShowRemainTime(true, _time);
        }
        // Moves at most one section per frame and never past the last. Example with sections of
        // 500, 700 and 800 m: at z 500 the index becomes 1 and _subDistance 1200, and at z 1200
        // the index becomes 2 and _subDistance 2000. The next section is the level with id + 1, so
        // a group's ids must be consecutive, and the setter adds that section's passTime to the
        // clock.
        if (curDis >= _subDistance && _subLevelIndex < _subLevelCount - 1) {
            _subLevelIndex++;
            curLevel = GetLevelFromId(_curLevel.id + 1);
            _subDistance += curLevel.distance;
            UIManager.instance.hud.RefreshFlag(_subLevelIndex);
        }

        string info = string.Empty;
        // Default quest text, replaced below for LimitTime, LimitSpeed and Overtake.
        UIManager.instance.hud.txtQuestTip.text = Language.instance.GetText(41);

        if (BikeControlEx.instance.speedKmh >= GlobalConfig.SHOW_WIND_SPEED_KMH) {
            UIManager.instance.hud.ShowWind(true);
        } else {
            UIManager.instance.hud.ShowWind(false);
        }

        switch (levelT) {
            case LevelType.LimitTime:
                UIManager.instance.hud.txtQuestTip.text = string.Format(Language.instance.GetText(42), curLevel.passTime, System.Math.Round(curLevel.distance / 1000f, 2));
                UIManager.instance.hud.UpdateCursor(curDis / curLevel.distance);
                // Fails only when time runs out short of the section distance, and passes as soon
                // as that distance is reached with time left.
                if (_time <= 0) {
                    if (curDis < curLevel.distance) {
                        OnLevelFail();
                    }
                } else {
                    if (curDis >= curLevel.distance) {
                        OnLevelPass();
                    }
                }
                break;
            #region Speed
            // param1 is the speed in km/h to exceed and param2 the seconds it must be held in one
            // stretch before the distance. Example with param1 100 and param2 3: two seconds above
            // 100 followed by a dip resets the timer to 0, while three seconds in a row set
            // _rearchSpeed, which then keeps the timer from being reset.
            case LevelType.LimitSpeed:
                info = string.Format(Language.instance.GetText(44), curLevel.param1, curLevel.param2);
                UIManager.instance.hud.txtQuestTip.text = info;
                float spd = BikeControlEx.instance.speedKmh;
                if (curDis < curLevel.distance) {
                    if (spd > curLevel.param1) {
                        _speedTime += Time.deltaTime;
                        if (_speedTime >= curLevel.param2) {
                            _rearchSpeed = true;
                        }
                    } else {
                        if (!_rearchSpeed) {
                            _speedTime = 0;
                        }
                    }
                }
                UIManager.instance.hud.UpdateCursor(curDis / curLevel.distance);
                UIManager.instance.hud.ShowSpeedTime(true, _speedTime, _rearchSpeed);
                // A timeout fails even if the speed goal was met; reaching the distance passes
                // only if it was met.
                if (_time <= 0) {
                    OnLevelFail();
                } else {
                    if (curDis >= curLevel.distance) {
                        if (_rearchSpeed)
                            OnLevelPass();
                        else
                            OnLevelFail();
                    }
                }
                break;
            #endregion
            // The cursor uses the whole group distance, and passing needs the end of the last
            // section, so intermediate sections only extend the clock.
            case LevelType.Sub:
            case LevelType.Gold:
                //计算区间进度条
                UIManager.instance.hud.UpdateCursor(curDis / _totalDistance);
                if (_time <= 0) {
                    if (curDis < _subDistance) {
                        OnLevelFail();
                    }
                } else {
                    if (curDis >= _subDistance && _subLevelIndex >= _subLevelCount - 1) {
                        OnLevelPass();
                    }
                }
                break;
                #region Overtake
            // param1 is the number of overtakes needed; reaching it passes at any distance, and a
            // timeout fails.
            case LevelType.Overtake:
                info = string.Format(Language.instance.GetText(46), curLevel.passTime, curLevel.param1);
                UIManager.instance.hud.txtQuestTip.text = info;
                UIManager.instance.hud.UpdateCursor(curDis / _curLevel.distance);
                UIManager.instance.hud.ShowExtraInfo(true, "EXCEED:", (_curLevel.param1 - _overTake).ToString());
                if (_time <= 0) {
                    OnLevelFail();
                } else {
                    if (_overTake >= _curLevel.param1) {
                        OnLevelPass();
                    }
                }
                break;
                #endregion
        }
    }

    public int totalDistance {
        // Only Sub levels report the group total; every other type, Gold included, reports the
        // current section's distance.
        get { return curLevel.levelType == LevelType.Sub ? _totalDistance : curLevel.distance; }
    }

    void OnLevelFail() {
        Umeng.GA.FailLevel(curLevel.group + string.Empty);
        SoundManger.instance.PlayCountDownSound(false);
        // Setting Finished stops Update, so pass or fail fires once per run; a fail also resets
        // the win streak.
        GameStateManager.state = GameState.Finished;
        UIManager.instance.hud.GameOver(false);
        PlayerData.instance.comboWinCount = 0;
    }

    void OnLevelPass() {
        SoundManger.instance.PlayCountDownSound(false);
        PlayerData.instance.comboWinCount++;
        Umeng.GA.FinishLevel(curLevel.group + string.Empty);
        GameStateManager.state = GameState.Finished;
        // Gold levels pay out the gold collected, and other types pay the configured prize;
        // passing unlocks the next group.
        int prize = curLevel.levelType == LevelType.Gold ? goldCollection : curLevel.prize;
        UIManager.instance.hud.settlement.Show(true, prize, BikeControlEx.instance.posZ / 1000);
        PlayerData.instance.UnlockLevel(curLevel.group + 1);
    }

    public List<LevelInfo> GetGroupLevels(int groupIndex) {
        List<LevelInfo> levelList = new List<LevelInfo>();
        // groupIndex is the zero-based start of a page: it checks groups groupIndex + 1 through
        // groupIndex + MAX_LEVEL_COUNT_PET_PAGE and takes the first level of each, skipping
        // missing groups, so the list can be shorter than a page.
        for (int i = groupIndex, imax = groupIndex + GlobalConfig.MAX_LEVEL_COUNT_PET_PAGE; i < imax; i++) {
            LevelInfo level = GetLevelFromGroup(i + 1);
            if (level != null) {
                levelList.Add(level);
            }
        }
        return levelList;
    }

    /// <summary>
    /// Linear search that returns the first level with this id, or null.
    /// </summary>
    public LevelInfo GetLevelFromId(int id) {
        for (int i = 0; i < _levelInfos.Count; i++) {
            if (_levelInfos[i].id == id) {
                return _levelInfos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Example with sections of 500, 700 and 800: it returns 2000, sets levelCount to 3 and fills
    /// stages with 0.25, 0.6 and 1.0. An empty group gives 0, a count of 0 and no stages, while a
    /// group whose distances are all zero yields NaN stages from the float division instead of
    /// throwing.
    /// </summary>
    public int GetSubLevelInfo(int group, List<float> stages, out int levelCount) {
        List<LevelInfo> lvlSub = GetLevelsFromGroup(group);
        levelCount = lvlSub.Count;
        int totalDistance = 0;
        for (int i = 0; i < lvlSub.Count; i++) {
            totalDistance += lvlSub[i].distance;
        }
        stages.Clear();
        float sumDistance = 0;
        for (int i = 0; i < lvlSub.Count; i++) {
            sumDistance += lvlSub[i].distance;
            stages.Add(sumDistance / totalDistance);
        }
        return totalDistance;
    }

    /// <summary>
    /// Returns the group's first level in load order, which is section 0.
    /// </summary>
    public LevelInfo GetLevelFromGroup(int group) {
        for (int i = 0; i < _levelInfos.Count; i++) {
            if (_levelInfos[i].group == group) {
                return _levelInfos[i];
            }
        }
        return null;
    }

    public List<LevelInfo> GetLevelsFromGroup(int group) {
        List<LevelInfo> levelList = new List<LevelInfo>();
        for (int i = 0; i < _levelInfos.Count; i++) {
            if (_levelInfos[i].group == group) {
                levelList.Add(_levelInfos[i]);
            }
        }
        return levelList;
    }

    public LevelInfo curLevel {
        get { return _curLevel; }
        // Adding passTime is what extends the clock on each section advance; a null value throws
        // when passTime is read. Listeners are notified after _nextSect has been refreshed.
        set {
            _curLevel = value;
            _time += _curLevel.passTime;
            if (_subLevelIndex < _subLevelCount - 1) {
                _nextSect = GetLevelFromId(_curLevel.id + 1);
            }
            if (onChangeLevel != null) {
                onChangeLevel(value);
            }
        }
    }

    /// <summary>
    /// Does nothing when no group follows the current one.
    /// </summary>
    public void GoToNextLevel() {
        if (curLevel == null) {
            return;
        }
        int nextLevel = curLevel.group + 1;
        LevelInfo level = GetLevelFromGroup(nextLevel);
        if (level != null) {
            _curLevel = level;
            LoadLevel(level);
        }
    }

    //追赶玩家
    public void OverTake() {
        _overTake += 1;
        Debug.Log("overtake:" + _overTake);
    }

    #region Loading
    /// <summary>
    /// curLevel must be set before the scene finishes loading, because the sceneLoaded handler
    /// reads it.
    /// </summary>
    public void LoadLevel(LevelInfo level) {
        MusicManager.instance.StopMusic();
        ShowLoading(true);
        curLevel = level;
        StartCoroutine(LoadScene(level));
    }

    public void ResetLevel() {
        if (curLevel != null) {
            // Restarts from the group's first section, not the section that was being played.
            LevelInfo level = GetLevelFromGroup(curLevel.group);
            LoadLevel(level);
        }
    }

    private AsyncOperation _loadOperation;

    IEnumerator LoadScene(LevelInfo level) {
        string sceneName = string.Empty;
        // Random always maps to the same fixed scene.
        if (level.sceneType != SceneType.Random) {
            sceneName = level.sceneType.ToString() + "_" + level.sceneTime.ToString();
        } else {
            sceneName = "Coast_Noon";
        }
        _loadOperation = SceneManager.LoadSceneAsync(sceneName);
        yield return _loadOperation;
    }

    /// <summary>
    /// Looks up Global by name on each call and does nothing if it is absent.
    /// </summary>
    void ShowLoading(bool bVisible) {
        GameObject globals = GameObject.Find("Global");
        if (globals != null) {
            globals.GetComponent<UIManager>().loadingPanel.gameObject.SetActive(bVisible);
        }
    }

    #endregion

    /// <summary>
    /// The number indexes countDownSprites, so the array needs entries 0 to 3. Zero is drawn twice
    /// as wide and tinted green, and a negative number hides the image.
    /// </summary>
    public void ShowCountDown(int number) {
        GameObject cd = GameObject.Find("Global/Window/CountDown");
        if (cd != null) {
            Image img = cd.GetComponent<Image>();
            if (img != null) {
                if (number >= 0) {
                    img.gameObject.SetActive(true);
                    img.sprite = UIManager.instance.hud.countDownSprites[number];
                    if (number == 0) {
                        img.rectTransform.sizeDelta = new Vector2(164, 99);
                        img.color = Color.green;
                    } else {
                        img.rectTransform.sizeDelta = new Vector2(82, 99);
                        img.color = Color.white;
                    }
                } else {
                    img.gameObject.SetActive(false);
                }
            }
        }
    }

    public int goldCollection {
        get { return _gold; }
    }

    public void AddGold() {
        _gold++;
    }

    /// <summary>
    /// Adds seconds to the remaining time even after it has reached zero.
    /// </summary>
    public void AddTime(int addValue) {
        _time += addValue;
    }
}
