/*
 * A level-select button that shows one level and loads it when clicked. Regular nodes get their
 * level and display number from Init, show a lock icon until the group is unlocked and load only
 * unlocked or special levels. Nodes with specailLevelGroup set fetch their group's first level in
 * Start and skip the unlock check. The node for the current unlock group is tinted green.
 */
using UnityEngine;
using UnityEngine.UI;
public class LevelNode : MonoBehaviour {

    private Text _txtName;
    private Image _imgLock;
    private LevelInfo _levelInfo;
    public int specailLevelGroup;
    private Image _imgPanel;

    // Use this for initialization
    void Awake() {
        _imgPanel = gameObject.GetComponent<Image>();
        // Only regular nodes have the name text and lock icon; special nodes leave them null.
        if (specailLevelGroup == 0) {
            _txtName = transform.FindChild<Text>("Text_Name");
            _imgLock = transform.FindChild<Image>("Icon_Lock");
        }
        var btn = transform.GetComponent<MultiImageButton>();
        btn.onClick.AddListener(OnEnterLevel);
    }

    void Start() {
        if (specailLevelGroup > 0) {
            LevelInfo levelInfo = LevelManager.instance.GetLevelFromGroup(specailLevelGroup);
            if (levelInfo != null) {
                Init(0, levelInfo);
            }
        }
    }

    public void Init(int index, LevelInfo levelInfo) {
        // Null levels and groups of 0 or below are ignored, and the node keeps its previous state.
        if (levelInfo != null && levelInfo.group > 0) {
            _levelInfo = levelInfo;
            if (_levelInfo.group == PlayerData.instance.curUnlockLevelGroup) {
                _imgPanel.color = Color.green;
            } else {
                _imgPanel.color = Color.white;
            }

            if (_txtName != null) {
                _txtName.text = index.ToString();
            }
            if (specailLevelGroup == 0) {
                _imgLock.gameObject.SetActive(!PlayerData.instance.IsUnlock(_levelInfo.group));
            }
        }
    }

    void Update() {

    }

    private void OnEnterLevel() {
        GameObject.Find("Canvas/MainPanel").GetComponent<AudioSource>().Play();
        // A node left unset has no level to load.
        if (_levelInfo == null) {
            return;
        }
        // This node first needs a rewarded video: when one is available, confirming plays it and
        // the level loads from the video callback whatever code that callback receives; otherwise
        // only a message window opens.
        if (specailLevelGroup == 1001) {
            if (AdManager.instance.curAd.HasVideo()) {
                UIManager.instance.commonWnd.Show(48, () => {
                    AdManager.instance.PlayVideo(AdManager.ADDMONEY_TYPE, (code) => {
                        LevelManager.instance.LoadLevel(_levelInfo);
                    });
                });
            } else {
                UIManager.instance.commonWnd.Show(57, () => { });
            }
            return;
        }

        if (_levelInfo.special) {
            LevelManager.instance.LoadLevel(_levelInfo);
        } else if (PlayerData.instance.IsUnlock(_levelInfo.group)) {
            LevelManager.instance.LoadLevel(_levelInfo);
        }
    }
}
